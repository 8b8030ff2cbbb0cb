/*
 * GameView stores itself as the static instance before the base Awake runs; SkipButton reports and
 * hides itself through its object's active flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameView : ViewScript {
	public static GameView instance;

	public Button solutionButton;
	public SkipButton skipButton;

	public override void Awake () {
		instance = this;
		base.Awake();
	}
}

public class SkipButton : MonoBehaviour {
	public bool isShowing {
		get { return gameObject.activeSelf; }
	}

	public void Hide () {
		gameObject.SetActive(false);
	}
}
