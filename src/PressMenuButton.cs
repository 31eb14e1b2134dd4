/*
 * Carries out a pressed MenuButton, only in the Normal or UpdateGoalPanel states. A target starts
 * a fade-and-move of the menu to that spot, and then the command string picks an action, so one
 * button can do both.
 */
using UnityEngine;

public class PressMenuButton : MonoBehaviour
{

	public static void PressMenu (MenuButton m) {
		Game game = Game.script;
		
		if (game.gameState == GameState.Normal || game.gameState == GameState.UpdateGoalPanel)
		{
			if (m.target != null)
			{
				game.gameState = GameState.MenuFadeOutAndMove;
				// The target's z is ignored and fixed at −10.
				game.menuTargetPosition = new Vector3(m.target.position.x,m.target.position.y,-10);
				game.panelTween = 1;
				
				// set destination highlight
				if (m.destinationFirstHighlight != null)
					Highlight.SetHighlight(m.destinationFirstHighlight, true);
			}
			
			switch(m.command)
			{
				// go to selected level
				// switch to next level and fade out
				case "load" :
					Game.script.panelTween = 1;
					// The parameter is used as the next level's name; "quit" below follows the
					// same path with the name "quit".
					Game.script.nextLevel = m.parameter;
					Game.script.gameState = GameState.FadeAndContinue;
					break;

				// character select
				case "select character" :
					GameData.SetCharacter(m.parameter);
					break;

				// reset menus
				case "reset" :
					GameData.ResetData();
					
					game.panelTween = 1;
					game.gameState = GameState.FadeAndReload;
					break;
	
				case "quit" :
					Game.script.panelTween = 1;
					Game.script.nextLevel = "quit";
					Game.script.gameState = GameState.FadeAndContinue;
					break;
	
				case "controls" :
					// Setting newdone makes New disable its badge the next time it starts.
					GameData.SetInt("newdone", 1);
					break;
	
				case "ping" :
					Menu.script.PlaySFX();
					break;
	
				case "updatedpad" :
					MenuDpad.updateMe = true;
					break;
	
				case "gamecenter" :
					SocialNetworking.script.ShowGameCenter();
					break;
	
			}
		}
	}
}
