/*
 * Keeps the game-wide state: Awake registers the instance, loads the stage data and sets the
 * player's saved level, defaulting to the first level of the first stage. Start shows the main
 * view and writes the current level onto its level button. StartLevel picks the sand theme from
 * the level's stage, clears the solution arrow and swaps the complete view for the game view.
 * LevelCompleted records the solve and passes on whether it was the first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DigIt {
    /// <summary>
    /// Holds the game data and the level being played, and moves the player between levels.
    /// </summary>
    public class GameManager : MonoBehaviour {
        public static GameManager instance;

        public ThemePack themePack;
        public SolutionArrow solutionArrow;
        [HideInInspector]
        public LocalDB localDB;
        [HideInInspector]
        public PlayerData playerData;
        [HideInInspector]
        public Texture2D sandTexture;
        [HideInInspector]
        public Color sandColor;

        void Awake () {
            // Registered in Awake, so other components can reach it from their Start.
            instance = this;
            localDB = LocalDB.Load();
            // The first level of the first stage is used only while PlayerPrefs holds no saved
            // level_id.
            playerData = new PlayerData(localDB.stages[0].levels[0]);
        }

        void Start () {
            MainView.instance.Show();
            SetupMainMenu();
        }

        public void SetupMainMenu () {
            UIManager.instance.levelButton.GetComponentInChildren<Text>().text = LevelText(playerData.level_id);
        }

        public static string LevelText (int level_id) {
            // The localized word, a space, then the id; with no localization entry, 12 gives
            // "Level 12".
            return LocalizationManager.GetLocalizedValue("Level", "Level") + " " + level_id;
        }

        // Time keeps running, since the stage picker runs on Time.time and WaitForSeconds.
        public void PausePhysics () {
            Physics2D.autoSimulation = false;
        }

        public void ResumePhysics () {
            Physics2D.autoSimulation = true;
        }

        public void StartLevel (int level_id) {
            playerData.level_id = level_id;
            LocalDB.Stage stage = localDB.GetStageForLevel(level_id);
            // The stage's theme number indexes themeList, which sets the sand texture and colour
            // for this level.
            Theme theme = themePack.themeList[stage.theme];
            sandTexture = theme.texture;
            sandColor = theme.sandColor;

            solutionArrow.CleanUp(true);
            LevelCompleteView.instance.Hide();
            GameView.instance.Show();
            GameView.instance.solutionButton.interactable = true;
        }

        public void SwitchToLevel (int level_id) {
            playerData.level_id = level_id;
            // Unlike StartLevel, this only stores the id and announces the state; it sets no theme
            // and shows no view.
            UIManager.StateDidChange(GameState.gameView);
        }

        public void LevelUp (bool startLevel) {
            // GetNextLevel returns the same id after the last level, so leveling up from the last
            // level stays on it.
            playerData.level_id = localDB.GetNextLevel(playerData.level_id);
            if (startLevel) {
                StartLevel(playerData.level_id);
                // The state is announced after StartLevel, so listeners see the new level already
                // set up.
                UIManager.StateDidChange(GameState.nextLevel);
            }
        }

        /// <summary>
        /// Called when the player finishes the level being played.
        /// </summary>
        public void LevelCompleted () {
            int level_id = playerData.level_id;
            // True only on the first solve; later solves of the same level give false.
            bool firstTime = localDB.SetLevelSolved(level_id);
            UIManager.instance.LevelCompleted(level_id, firstTime);
        }
    }

    public class SolutionArrow : MonoBehaviour {
        public void CleanUp (bool immediately) {
            // The object is deactivated whatever immediately says.
            gameObject.SetActive(false);
        }
    }
}
