/*
 * Static per-frame steps that drive the menu transition through shared Game state. Fade-out slides
 * the panel away and moves the render transform, then switches to fade-in. Fade-in brightens the
 * tint and slides the panel back until the state returns to Normal.
 */
using UnityEngine;

[System.Serializable]
public class UpdateMenuFade : MonoBehaviour {
	
	public static void UpdateMenuFadeIn()
	{
		Game game = Game.script;
		if(!Game.paused)
		{
			// Each channel rises by Engine.dt per call and is clamped at 1.
			game.tint.r += 1*Engine.dt;
			game.tint.g += 1*Engine.dt;
			game.tint.b += 1*Engine.dt;
			
			if(game.tint.r > 1)
				game.tint.r = 1;
			
			if(game.tint.g > 1)
				game.tint.g = 1;
			
			if(game.tint.b > 1)
				game.tint.b = 1;
				
			game.panelTween += 2.5f * Engine.dt2;
			
			// The state changes only when both the panel tween and the renderer's oldR pass their
			// thresholds.
			if(game.panelTween > 1 && Render.script.oldR > 0.99f)
			{
				game.gameState = GameState.Normal;
			}
			game.res = game.panelTween;
		}
	}
	
	public static void UpdateMenuFadeOutAndMove()
	{
		Game game = Game.script;
		game.panelTween -= 2.5f * Engine.dt2;
		if(game.panelTween < 0 && Render.script.oldR < 0.01f)
		{
			game.panelTween = 0;
			Render.script.trans.position = game.menuTargetPosition;
			game.gameState = GameState.MenuFadeIn;
	    }
	    game.res = game.panelTween;
	}
}
