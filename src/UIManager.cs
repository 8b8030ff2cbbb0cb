/*
 * A static state and StateDidChange switch screens by calling Show and Hide on view singletons and
 * GameManager methods for physics and levels. The first UIManager to run Awake becomes instance,
 * and later ones leave it unchanged. backState records the menu screen that the back button
 * returns to. LevelCompleted shows the completion view, and when every stage level has been solved
 * for the first time it may offer to register for notifications.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using DigIt;


public class UIManager : MonoBehaviour {

	[HideInInspector]
	public static bool firstSession = true;

	public static UIManager instance = null;
	
	public RectTransform canvasTransform;
	public Transform rewardContainer;
	public Text levelLabel;
	public Text infoLabel;
	public Text failedLabel;
    public Text solutionsLabel;

	public ViewScript mainMenu;
    public GameView gameView;
    public ViewScript levelCompleteView;
	public ViewScript stageView;
	public Button levelButton;


	public static GameState state;
	/// <summary>
	/// Only the mainView and stageView transitions set it, so back always leads to one of those
	/// two.
	/// </summary>
	GameState backState ;

	void Awake () {
		if (instance != null) {
			return;
		}
		instance = this;

        backState = GameState.mainView;
	}

	void Start () {
		canvasTransform = transform as RectTransform;
        // Expects a sibling of the level button's parent named "PlayButton" with a Text below it,
        // otherwise this line throws.
        levelButton.transform.parent.Find("PlayButton").GetComponentInChildren<Text>().text = "开始游戏";
	}

	public static void StateDidChange (GameState newState) {
		// Re-entering the current state does nothing. The guard also ends re-entrant calls.
		if (newState == state) {
			return;
		}	

		switch (newState) {
			case GameState.mainView:
				// Going from the completion view to the main view advances the level. state is set
				// to mainView before HomeButtonTapped, so a call that leads back here with
				// mainView returns at the guard.
				if(state == GameState.levelCompletedView) {
                    GameManager.instance.LevelUp(false);
                    state = GameState.mainView;
					MainView.instance.HomeButtonTapped();
				}

				MainView.instance.Show();
				GameManager.instance.SetupMainMenu();
				instance.backState = GameState.mainView;
				break;

			case GameState.stageView:

                GameManager.instance.PausePhysics();
                StageView.instance.Show();
				MainView.instance.Show();
                GameView.instance.Hide();
				instance.backState = GameState.stageView;
				break;

			// The shop state only pauses physics and shows no view here.
			case GameState.shopView:
                GameManager.instance.PausePhysics();
                break;

			case GameState.settingsView:
                GameManager.instance.PausePhysics();
                SettingsView.instance.Show();
				break;

			case GameState.gameView:
                // Entering the game view restarts the level stored in playerData.level_id.
                GameManager.instance.StartLevel(GameManager.instance.playerData.level_id);
                GameManager.instance.ResumePhysics();
				MainView.instance.Hide();
                instance.UpdateSolutions(GameManager.instance.playerData.solutions);
                UpdateLevel();
				break;

			case GameState.levelCompletedView:
                GameView.instance.solutionButton.interactable = false;
                UpdateLevel();
                break;

            case GameState.nextLevel:
                UpdateLevel();
                break;
		}
		// state is assigned after the switch, so the cases above can still read the old state.
		state = newState;
	}



	public void LevelCompleted(int level_id, bool firstTime) {

        Debug.Log ("LevelCompleted:" + level_id + " firstTime:" + firstTime);

        int numStageLevels = GameManager.instance.localDB.GetNumberOfStageLevels();
        int numSolvedLevels = GameManager.instance.localDB.GetNumberOfSolvedLevels();

        Debug.Log("solved " + numSolvedLevels+" of " + numStageLevels);

        firstSession = false;
        int unlockedStageID = GameManager.instance.localDB.NextStageWillBeUnlocked();

        LevelCompleteView.instance.Show(GameManager.instance.playerData.level_id, unlockedStageID, numSolvedLevels );
        LevelCompleteView.instance.crossPromoEnabled = true;
        // Cross-promotion is turned off only on the completion that first solves every level of
        // the stage.
        if (firstTime && numSolvedLevels == numStageLevels) {
            AllLevelsSolved(numSolvedLevels);
            LevelCompleteView.instance.crossPromoEnabled = false;
        }

        StateDidChange(GameState.levelCompletedView);
	}

    public void AllLevelsSolved(int levels) {

        // A stored device token means notifications are already registered, so no prompt is shown.
        if (PlayerPrefs.GetString ("device_token_hex","") != "")
            return;

        int previousRequest = PlayerPrefs.GetInt("notif_request",0);
        // The prompt is offered at most three times. The count goes up before showing it, so
        // declined prompts count too.
        if (previousRequest >= 3)
            return;
        PlayerPrefs.SetInt("notif_request", previousRequest + 1);

        string title = LocalizationManager.GetLocalizedValue("Congrats","Congratulations");
        string description = LocalizationManager.GetLocalizedValue("AllLevelsCompleted", "You have completed all levels! Would you like to get a notification when we have added more levels?");
        string cancelBtn = LocalizationManager.GetLocalizedValue("Cancel", "Cancel");
        string okBtn = LocalizationManager.GetLocalizedValue("OK", "OK");

        // OK runs AlertOkTapped and cancel runs nothing.
        PopupView.instance.Setup(title, description, okBtn, cancelBtn,  AlertOkTapped, null, "WellDone");


    }

    public void AlertOkTapped()
    {
        RSNotificationManager.instance.RegisterForNotifications();
    }

    public static void UpdateLevel () {
        instance.levelLabel.text = GameManager.LevelText(GameManager.instance.playerData.level_id);
	}

    public void UpdateSolutions(int solutions) {
        solutionsLabel.text=solutions.ToString();
    }

	public void NextLevelTapped () {
		if (gameView.skipButton.isShowing) {
			gameView.skipButton.Hide();
		}
        GameManager.instance.LevelUp(true);
	}

	public void LevelCellTapped( LevelCellButtonScript levelButton) {
		Debug.Log ("Level cell tapped:" + levelButton.level_id);

        GameManager.instance.SwitchToLevel(levelButton.level_id);
        StageView.instance.Hide();
	}

    public void BackButtonTapped() {
        Debug.Log("Back button tapped");
        // Goes back to the last menu screen and then clears the solution arrow.
        StateDidChange(backState);
        GameManager.instance.solutionArrow.CleanUp(true);
    }

}
