/*
 * Places the object each frame at a fraction of the render unit size. The x and y of position are
 * multiplied by Render.script.units and z is used as is; for example, x 0.5 with 5 units gives
 * 2.5.
 */
using UnityEngine;

[AddComponentMenu( "LanbeZo/GUI/Percentage Position" )]
public class PercentagePosition : MonoBehaviour
{
	public Vector3 position = new Vector3(0,0,0);
	private Vector3 size;
	private Transform trans;

	public void Awake()
	{
		trans = transform;
	}

	public void Update()	{
		Calculate();
	}

	public void Calculate()	{
		// Does nothing until the render instance exists.
		if (!Render.script) return;
		size = Render.script.units;
		size.z = 1;
		trans.localPosition = new Vector3(position.x*size.x,position.y*size.y,position.z);
	}
}
