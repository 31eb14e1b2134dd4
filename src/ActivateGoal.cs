using UnityEngine;

/// <summary>
/// Ends the level when a player reaches its goal or a boss is beaten.
/// </summary>
public static class ActivateGoal
{
	/// <summary>
	/// Shows the goal panel, keeps the level's best score and unlocks the next level. The player
	/// may be null; calling it again once the panel is up does nothing.
	/// </summary>
	public static void Activate(Player p)
	{
		Game game = Game.script;
		if (game.gameState == GameState.UpdateGoalPanel)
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
