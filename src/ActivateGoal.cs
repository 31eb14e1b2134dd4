using UnityEngine;

/// <summary>
/// Ends the level when a player reaches its goal or a boss is beaten.
/// </summary>
public static class ActivateGoal
{
	/// <summary>
	/// Shows the goal panel, keeps the level's best score and unlocks the next level. The player
	/// may be null; it acts only while the level is being played, so the calls a beaten boss makes
	/// every frame end it once, and Continue is not undone.
	/// </summary>
	public static void Activate(Player p)
	{
		Game game = Game.script;
		if (game.gameState != GameState.Normal)
			return;
		game.gameState = GameState.UpdateGoalPanel;

		long score = 0;
		if (Player.joeScript)
			score += Player.joeScript.score;
		if (Player.jimScript)
			score += Player.jimScript.score;

		string level = Application.loadedLevelName;
		if (score > GameData.GetScore(level))
			GameData.SetInt(level + " score", (int)score);
		if (!string.IsNullOrEmpty(game.nextLevel))
			GameData.SetLevelUnlocked(game.nextLevel, 1);
	}
}
