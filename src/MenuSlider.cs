/*
 * A horizontal slider handle. Drag moves it between originalPos − range and originalPos + range,
 * and its position maps to a value from 0 to 1. With snap 0 the value is stored as a float in
 * GameData. With snap 2 it snaps to 0, 0.5 or 1 and stores the step 0 to 2 as an int. Other snap
 * values neither load nor save. Saving happens when pressCount falls to 0 after dragging stops, or
 * through ExternalUpdate.
 */
using UnityEngine;

[AddComponentMenu( "LanbeZo/GUI/Menu Slider" )]
public class MenuSlider : MonoBehaviour
{
	public float range = 2;
	public float position = 0.5f;
	public string gameDataLink;
	public int snap;
	
	private Transform trans;
	private int pressCount;
	private float xOffset;
	private float target;
	private float originalPos;
	private Vector3 originalColliderSize;
	private float pos;
	private BoxCollider uCollider;

	public void Start()
	{
		uCollider = collider as BoxCollider;
		originalColliderSize = uCollider.size;
		trans = transform;
		// The starting x is the centre of travel; SetPosition and GetValue work relative to it.
		originalPos = trans.position.x;
		pressCount = 0;
		xOffset = 0;
		pos=0;
		
		int steps = 0;
		float newValue = 0;
		
		switch (snap)
		{
			// fractional
			case (0) :	
				if (gameDataLink.Length>0)
					SetPosition(GameData.GetFloat(gameDataLink));
				break;

			// tripartite
			case (2) :		
				if (gameDataLink.Length>0)
				{
					steps = GameData.GetInt(gameDataLink);
					// Steps 0, 1 and 2 become 0, 0.5 and 1.
					newValue = steps / 2.0f;
					SetPosition(newValue);
				}
				break;
		}		
	}
	
	public void Update () {
		if (pressCount>0)
		{
			// setup sharper trigger area
			uCollider.size = new Vector3(10,10,5);
			
			pos = Mathf.Lerp(pos, target, 20*Engine.dt);
			float x = pos - xOffset;
			Vector3 p = trans.position;
			p.x = x;
			trans.position = p;
	
			if (trans.position.x < originalPos - range)
			{
				p = trans.position;
				p.x = originalPos - range;
				trans.position = p;
			}

			if (trans.position.x > originalPos + range)
			{
				p = trans.position;
				p.x = originalPos + range;
				trans.position = p;
			}
		}
		else
		{
			// setup coarse y trigger area
			uCollider.size = originalColliderSize;
		}

		pressCount--;

		if (pressCount == 0)
		{
			int steps = 0;
			float newValue = 0;
			
			switch (snap)
			{
				// fractional
				case (0) :	
					if (gameDataLink.Length>0)
						GameData.SetFloat(gameDataLink, GetValue());
					break;

				// tripartite
				case (2) :		
					if (gameDataLink.Length>0)
					{
						// Value × 3 is truncated, then clamped. Below 1/3 gives 0, below 2/3 gives
						// 1, and anything else gives 2. For example, 0.5 → 1.5 → 1 → position 0.5.
						steps = (int)Mathf.Clamp(GetValue()*3,0,2);
						newValue = steps / 2.0f;
						SetPosition(newValue);
						GameData.SetInt(gameDataLink, steps);
					}
					break;
			}
			

		}
	}

	public void SetPosition(float v)
	{
		Vector3 p = trans.position;
		// v = 0 gives originalPos − range and v = 1 gives originalPos + range. With the default
		// range 2, v = 0.5 gives originalPos.
		p.x = originalPos - range + range*v*2;
		trans.position = p;
	}
	
	public float GetValue()
	{
		// Inverse of SetPosition: the handle at originalPos + range returns 1.
		return ((trans.position.x - originalPos) / range + 1)/2;
	}

	public void ExternalUpdate() // called externally to work
	{
		if (gameDataLink.Length>0)
		{
			// A tripartite slider saves its step, as Start reads it back.
			if (snap == 2)
				GameData.SetInt(gameDataLink, (int)Mathf.Clamp(GetValue()*3,0,2));
			else
				GameData.SetFloat(gameDataLink, GetValue());
		}
	}

	public void Drag(Vector3 hitPos) {

		if (pressCount<=0)
		{
			pressCount = 0;
			pos = hitPos.x;
			xOffset = hitPos.x - trans.position.x;
			// As in the drag handle, a first touch ends with a count of 2, surviving the decrement
			// in the same frame's Update.
			pressCount+=1;
		}
		target = hitPos.x;
		pressCount+=1;
	}
}
