/*
 * Shakes the camera when this object is close to the camera or to a player. Start schedules
 * UpdateRumble 15 times a second after a random delay. RumbleMe sets shake and roll speeds that
 * fade linearly to nothing at half of distance.
 */
using UnityEngine;

[System.Serializable]
public class Rumble : MonoBehaviour {
	public float distance = 10;
	public int frequency = 50;

	public Vector3 shake = new Vector3(0f, 0.5f);
	public float roll;
	public bool useCamera;
	
	private Transform trans;

	public virtual void Start () 
	{
		trans = gameObject.transform;
		CancelInvoke("UpdateRumble");
		InvokeRepeating("UpdateRumble", 0.0123f + Random.Range(0.01f, 0.5f), 1/15f);
	}
	
	public virtual void UpdateRumble()
	{
		// Range(0,100) returns 0 to 99, so a frequency of 50 passes 51 ticks in 100.
		if(Random.Range(0, 100) < (frequency + 1))
		{
			if(useCamera) RumbleMe(Render.script.trans.position);
			else
			{
				if(Player.joeScript.enabled) RumbleMe(Player.joeScript.trans.position);
				// When both players are close, the second call replaces the first player's shake.
				if(Player.jimScript.enabled) RumbleMe(Player.jimScript.trans.position);
			}
		}
	}
	
	public virtual void RumbleMe(Vector2 p1)
	{
		Vector2 p2 = trans.position;
		float d = Vector2.Distance(p1, p2);
		
		if(d < distance * 0.5f)
		{
			// Gives 1 at d = 0 and 0 at half of distance; a distance of 10 with d = 2.5 gives 0.5.
			float cut = 1 - (d / distance * 2);
			
			CameraManager.script.shakeSpeed = new Vector2(Random.Range(-shake.x , shake.x), Random.Range(-shake.y , shake.y)) * cut;
			CameraManager.script.rollSpeed = Random.Range(-roll, roll) * cut;
		}
	}
}
