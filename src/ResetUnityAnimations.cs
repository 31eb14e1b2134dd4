/*
 * Rewinds and replays every Animation under a target transform after a delay. SetTarget must run
 * first, because PerformReset reads the array it fills.
 */
using UnityEngine;

[System.Serializable]
public class ResetUnityAnimations : MonoBehaviour {
	
	Animation[] anim;
	
	public virtual void SetTarget(Transform t)
	{
		anim = t.gameObject.GetComponentsInChildren<Animation>();
	}
	
	public virtual void ResetAnimations(float resetDelay)
	{
		InvokeRepeating("PerformReset", resetDelay, 0.01f);
	}
	public virtual void PerformReset()
	{
		// Cancelling at once means the repeating invoke runs the reset only once.
		CancelInvoke("PerformReset");
		
		for(int i=0; i<anim.Length; i++)
		{
			anim[i].Rewind();
			anim[i].Play();
		}
	}
}
