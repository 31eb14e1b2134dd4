using UnityEngine;

/// <summary>
/// Settings that depend on the device the game runs on.
/// </summary>
public static class UpdateDeviceSpecifics
{
	/// <summary>
	/// Keeps the device running at the 60 frames a second that the game's timing is made for
	/// (Engine.fps60).
	/// </summary>
	public static void KeepFrameRate()
	{
		Application.targetFrameRate = 60;
	}
}
