public enum GameState{Normal, UpdateGoalPanel, Paused, FadeAndLoadMenu, FadeAndReload, FadeAndContinue, MenuFadeIn, MenuFadeOutAndMove}
