/*
 * Turns in-game button commands into Game state changes. It acts only in the Normal,
 * UpdateGoalPanel or Paused states, and "skip" and unknown commands do nothing.
 */
using UnityEngine;

public class PressGameButton : MonoBehaviour
{
	public static void PressGame (string type, string param) {

		Game game = Game.script;
		if (game.gameState == GameState.Normal || game.gameState == GameState.UpdateGoalPanel || game.gameState == GameState.Paused)
		{
			switch(type)
			{
				case "menu" :
					game.gameState = GameState.FadeAndLoadMenu;
					break;

				case "retry" :
					game.gameState = GameState.FadeAndReload;
					break;

				case "continue" :
					game.gameState = GameState.FadeAndContinue;
					break;
	
				case "play" :
					// Unpauses while setting the state to Paused.
					Game.paused = false;
					game.gameState = GameState.Paused;
					break;

				case "pause" :
					// Toggles only from Paused or Normal, and never while the pause panel is
					// prevented.
					if (game.preventPausePanel) break;
					if (game.gameState==GameState.Paused || game.gameState==GameState.Normal)
					{
						Game.paused = !Game.paused;
						game.gameState = GameState.Paused;
					}
					break;
	
				case "skip" :
					break;

				case "help" :
					game.showHelp = true;
					break;

				case "backhelp" :
					game.showHelp = false;
					break;
			}
		}
	}
}
