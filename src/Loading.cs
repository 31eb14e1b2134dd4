using UnityEngine;

/// <summary>
/// Loads scenes by name.
/// </summary>
public static class Loading
{
	public static void LoadLevel(string level)
	{
		Application.LoadLevel(level);
	}
}
