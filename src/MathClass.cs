using UnityEngine;

/// <summary>
/// 2D vector maths.
/// </summary>
public static class MathClass
{
	/// <summary>
	/// Turns v anticlockwise by angle degrees.
	/// </summary>
	public static Vector2 RotateVector2(Vector2 v, float angle)
	{
		float r = angle * Mathf.Deg2Rad;
		float c = Mathf.Cos(r);
		float s = Mathf.Sin(r);
		return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
	}
}
