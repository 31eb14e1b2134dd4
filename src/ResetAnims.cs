/*
 * Collects every Animation found on scene objects when this component wakes, then restarts them
 * all or freezes them at their first frame. Objects added after Awake are not in the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ResetAnims : MonoBehaviour {
	
	List<Animation> animList = new List<Animation>();
	List<exSpriteAnimation> exAnimList = new List<exSpriteAnimation>();
	Transform trans;
	ResetAnims script;
	
	public virtual void Awake()
	{
		trans = transform;
		script = this;
		GameObject[] objs=(GameObject[])FindObjectsOfType(typeof(GameObject));
		foreach(GameObject go in objs)
		{
			print(go.name);
			Animation anim = (Animation)go.GetComponent(typeof(Animation));
			if(anim) animList.Add(anim);
		}
		objs = null;
	}
	
	public virtual void ResetAnimations(bool play)
	{
		int i;
		if(play){
			for(i=0;i<animList.Count;i++)
			{
				animList[i].Rewind();
	            animList[i].Stop();
				animList[i].Play();
			}
			for(i=0;i<animList.Count;i++)
			{
				animList[i].Rewind();
	            animList[i].Stop();
				animList[i].Play();
			}
		} else {
			// Rewind, play, sample, then stop applies the first frame to each object, so it holds
			// that pose without running.
			for(i=0;i<animList.Count;i++){
				animList[i].Rewind();
				animList[i].Play();
	            animList[i].Sample();
				animList[i].Stop();
			}
		}
	}
}
