/*
 * Spins the object about its z axis by speed times Engine.dt each frame.
 */
using UnityEngine;

[System.Serializable]
public class SimpleTransform : MonoBehaviour 
{
	public float speed;
	
	private Transform trans;
	private float angle;
	
	public virtual void Start ()
	{
		trans = gameObject.transform;
	}
	
	public virtual void Update () 
	{
		trans.rotation = Quaternion.Euler(0f, 0f, angle);
		// Only the step is taken modulo 360, and it is added after the rotation is applied.
		angle += speed * Engine.dt % 360f;
	}
}
