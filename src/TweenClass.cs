using UnityEngine;

/// <summary>
/// Easing from one value to another by t, which runs from 0 to 1 and is clamped there.
/// </summary>
public static class TweenClass
{
	public static float Lerp(float from, float to, float t)
	{
		return Mathf.Lerp(from, to, t);
	}

	/// <summary>
	/// Eases in and out: slow at both ends.
	/// </summary>
	public static float Hermite(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return Mathf.Lerp(from, to, t * t * (3 - 2 * t));
	}

	/// <summary>
	/// Eases in and out along half a cosine wave.
	/// </summary>
	public static float Smooth(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return from + (to - from) * (1 - Mathf.Cos(t * 3.14159265f)) * 0.5f;
	}

	/// <summary>
	/// A bouncy ease: shoots past the end value, swings back and settles on it at t = 1. Used
	/// step by step with a small t it approaches the end value without reaching it.
	/// </summary>
	public static float Berp(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		float b = 1 - Mathf.Pow(1 - t, 2.2f) * Mathf.Cos(t * 3.14159265f * 3);
		return from + (to - from) * b;
	}

	/// <summary>
	/// Turns an angle in degrees towards another the shorter way round.
	/// </summary>
	public static float Angle(float from, float to, float t)
	{
		float delta = ((to - from) % 360 + 540) % 360 - 180;
		return from + delta * Mathf.Clamp01(t);
	}
}
