using UnityEngine;

/// <summary>
/// The menu item that keyboard and d-pad input moves between and that a tap of A presses.
/// </summary>
public static class Highlight
{
	public static Transform currentHighlight;

	static Transform next;

	/// <summary>
	/// With now set the item is highlighted at once (the first item of a menu page). A move from
	/// d-pad input takes effect on the next frame, after every item has read this frame's taps,
	/// so one tap moves the highlight one step.
	/// </summary>
	public static void SetHighlight(Transform t, bool now)
	{
		if (now)
		{
			currentHighlight = t;
			next = null;
		}
		else
			next = t;
	}

	/// <summary>
	/// Called by InputManager at the start of each frame.
	/// </summary>
	public static void Update()
	{
		if (next != null)
			currentHighlight = next;
		next = null;
	}
}
