/*
 * Holds a splash scene for a set time, keeping the frame rate each frame, then loads the
 * configured scene.
 */
using System;
using UnityEngine;

[Serializable]
public class Splash : MonoBehaviour {
	
	public float timeUntilEnd = 14;
	public string sceneToLoad = "Menu";
	
	public virtual void Start () {
		
		// A negative time is clamped to zero, so the load is invoked without delay.
		if(timeUntilEnd < 0)
			timeUntilEnd = 0;
		
		Invoke("LoadWithoutGame", timeUntilEnd);
	}
	
	public virtual void Update()
	{
		UpdateDeviceSpecifics.KeepFrameRate();
	}
	
	public virtual void LoadWithoutGame()
	{
		Loading.LoadLevel(sceneToLoad);
	}
}
