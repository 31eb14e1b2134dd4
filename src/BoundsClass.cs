/// <summary>
/// A rectangle in world units: the area of a camera zone.
/// </summary>
[System.Serializable]
public class BoundsClass
{
	public float left;
	public float right;
	public float top;
	public float bottom;
}
