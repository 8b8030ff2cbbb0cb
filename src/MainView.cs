using UnityEngine;

public class MainView : ViewScript {
	public static MainView instance;

	public override void Awake () {
		instance = this;
		base.Awake();
	}

	public void PlayButtonTapped () {
		UIManager.StateDidChange(GameState.gameView);
	}

	/// <summary>
	/// Called by UIManager when the completed-level view is left for the menu.
	/// </summary>
	public override void HomeButtonTapped () {
		LevelCompleteView.instance.Hide();
		base.HomeButtonTapped();
	}
}
