/// <summary>
/// States passed to UIManager.StateDidChange, one per screen plus the move to a next level.
/// </summary>
public enum GameState {
	mainView,
	stageView,
	shopView,
	settingsView,
	gameView,
	levelCompletedView,
	nextLevel
}
