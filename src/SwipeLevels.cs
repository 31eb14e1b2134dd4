/*
 * Placeholder MonoBehaviour with drag and release hooks; every method body is empty.
 */
using UnityEngine;

[System.Serializable]
public class SwipeLevels : MonoBehaviour {
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
	
	public virtual void Drag(Vector3 hitPos)
	{
	}
	public virtual void Released()
	{
	}
}
