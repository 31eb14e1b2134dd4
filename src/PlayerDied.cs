/// <summary>
/// What follows when a player loses a life.
/// </summary>
public static class PlayerDied
{
	/// <summary>
	/// Two seconds later the level starts again from the last checkpoint.
	/// </summary>
	public static void RestartFromCheckpoint()
	{
		Game.script.Invoke("RestartFromCheckpoint", 2);
	}
}
