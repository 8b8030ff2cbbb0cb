/*
 * Fills one stage page with theme art, a title and a grid of level cells, and shows the stage's
 * state. Setup builds the visuals and cells. Init then overlays the locked, coming-soon countdown,
 * needs-update or beta state. While a countdown runs, Update refreshes it and opens the stage when
 * it reaches zero. The picker calls HideNow/ShowNow for instant changes, Hide/Show for animated
 * ones, and Unlock for the unlock effect.
 */
using DigIt;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageScript : MonoBehaviour {
    [HideInInspector]
    public int stage_id;
    public GameObject levelGrid;
    public GameObject nextLevelButton;
    public GameObject notifyButton;
    public GameObject comingSoon;
    public GameObject levelCellPrefab;
    public Text stageTitle;
    public Text stageBody;
    public Text ComingSoonLabel;
    public Image illustration;
    public Image background;

    public LocalDB.Stage stage;

    [HideInInspector]
    public List<LevelCellScript> cells = new List<LevelCellScript>();

    Theme theme;
    int counter;
    /// <summary>
    /// Seconds until release. Init sets it only when positive, and Update stops polling once it
    /// drops to zero or below.
    /// </summary>
    int timeLeft;
    [HideInInspector]
    public bool requireUpdate;

    void Start () {

	}

    private void OnEnable () {
        UpdateStage();
        
    }

    public void Setup (int stage_id, int stageNumber, string title, Theme theme, LocalDB.Stage stage) {
        this.theme = theme;

        // Earlier cells are destroyed, so repeated Setup calls do not stack grids.
        for (int i = 0; i < cells.Count; i++) {
            Destroy(cells[i].gameObject);
        }
        cells.Clear();

        illustration.sprite = theme.illustration;
        background.sprite = theme.background;
        background.color = theme.sandColor;
        this.stage_id = stage_id;
        this.stage = stage;
        // The cell template is active only while cloning, so new cells start active.
        levelCellPrefab.SetActive(true);

        stageTitle.text = stageNumber.ToString() + ". " + title;
        
        // State 1 is shown as a test stage with its own text and no illustration; Init also labels
        // it as beta.
        if (stage.state == 1) {
            stageBody.text = LocalizationManager.GetLocalizedValue("Test Stage", "Here are some new levels we want you to test, please let us know what you think about them");
            illustration.gameObject.SetActive(false);
        }
        else {
            stageBody.text = "";
        }

        SetupCellsForStage(stage_id);

        levelCellPrefab.SetActive(false);
        nextLevelButton.SetActive(false);
    }

    public void SetupCellsForStage (int stage_id) {
        cells = new List<LevelCellScript>();
        LocalDB localDB = GameManager.instance.localDB;
        for (int i = 0; i < stage.levels.Count; i++) {
            LevelCellScript cell = Instantiate(levelCellPrefab).GetComponent<LevelCellScript>();
            cell.transform.SetParent(levelGrid.transform);
            cell.level_id = stage.levels[i];
            cell.label.text = (i + 1).ToString();
            // Each cell starts unlocked or solved as the local database records its level.
            cell.UpdateCell(localDB.IsLevelUnlocked(cell.level_id), localDB.IsLevelSolved(cell.level_id));
            cells.Add(cell);
        }
    }

    public void UpdateStage () {
        // Before cells exist there is nothing to refresh.
        if (cells == null || cells.Count == 0) {
            return;
        }
        Debug.Log("Update stage section:" + stage_id);

        nextLevelButton.SetActive(false);
    }

    public void Init(bool locked, bool requireUpdate, int timeLeft) {
        this.requireUpdate = requireUpdate;
        lockImage.gameObject.SetActive(locked);
        // A locked page shows its illustration tinted half-transparent black.
        Color color = Color.black;
        color.a = 0.5f;
        illustration.color = locked? color : Color.white;
        
        comingSoon.SetActive(false);
        notifyButton.SetActive(false);

        // A pending release takes precedence over a required update. Both hide the lock and force
        // every cell locked and unsolved.
        if (timeLeft > 0) {
            this.timeLeft = timeLeft;
            // The notify button appears only while notifications have not been accepted.
            notifyButton.SetActive(!RSNotificationManager.instance.NotificationsAccepted());
            stageBody.text = LocalizationManager.GetLocalizedValue("SoonReleased", "This stage will be released soon.\n") + "\n" + timeLeft.ToTimeLeft();

            illustration.gameObject.SetActive(false);
            comingSoon.SetActive(true);
            lockImage.gameObject.SetActive(false);
            for (int i = 0; i < cells.Count; i++) {
                cells[i].UpdateCell(false, false);
            }
            ComingSoonLabel.text = LocalizationManager.GetLocalizedValue("Coming Soon", "Coming Soon");

        }
        else if(requireUpdate) {
            stageBody.text = LocalizationManager.GetLocalizedValue("NeedUpdate", "You need a newer version to play these levels. Please update the app in App Store.");
            illustration.gameObject.SetActive(false);
            lockImage.gameObject.SetActive(false);
            for (int i = 0; i < cells.Count; i++) {
                cells[i].UpdateCell(false, false);
            }
        }

        // Beta stages reuse the coming-soon banner with a fixed label, replacing any countdown
        // label.
        if (stage.state == 1) {
            comingSoon.SetActive(true);
            ComingSoonLabel.text = "Beta version";
        }
        
    }

    private void Update () {
        counter++;
        // Polls only on every tenth frame, and only while a countdown is running.
        if (timeLeft <= 0 || counter % 10 != 0) {
            return;
        }

        timeLeft = stage.SecondsTilRelease();

        if (timeLeft > 0) {
            stageBody.text = LocalizationManager.GetLocalizedValue("SoonReleased", "This stage will be released soon.\n") + "\n" + timeLeft.ToTimeLeft();
        }
        else {
            illustration.gameObject.SetActive(true);
            illustration.color = Color.white;

            comingSoon.SetActive(false);
            notifyButton.SetActive(false);
            for (int i = 0; i < cells.Count; i++) {
                // On release only the first level opens; the rest stay locked.
                cells[i].UpdateCell(i == 0, false);
            }
            stageBody.text = "";
        }
    }

    public void HideNow () {
        for (int i = 0; i < cells.Count; i++) {
            cells[i].HideNow();
        }

        nextLevelButton.SetActive(false);
    }

    public void ShowNow () {
        for (int i = 0; i < cells.Count; i++) {
            cells[i].ShowNow();
        }
        nextLevelButton.SetActive(false);
    }

    public void Hide () {
        for (int i = 0; i < cells.Count; i++) {
            // Hide gives the last cell 1 and the first cell cells.Count, the reverse of the index
            // Show passes.
            cells[i].Hide(cells.Count-i);
        }

        nextLevelButton.SetActive(false);
    }

    public void Show () {
        for (int i = 0; i < cells.Count; i++) {
            cells[i].Show(i);
        }
        nextLevelButton.SetActive(false);
    }

    /// <summary>
    /// The picker calls this once its unlock scroll ends. It removes the lock, plays the star
    /// party, restores the illustration colour and offers the next-level button.
    /// </summary>
    public void Unlock () {
        lockImage.gameObject.SetActive(false);
        party.Show();
        illustration.color = Color.white;
        nextLevelButton.SetActive(true);
    }

    public RectTransform rTRN;
    public Text titleLabel;
    public Text stageLabel;
    public Text starLabel;
    public Transform container;
    public Image lockImage;
    public StarParty party;

    public int stageIndex;

    /// <summary>
    /// Requests notification permission and hides the button at once.
    /// </summary>
    public void NotifyButtonTapped () {
        RSNotificationManager.instance.RegisterForNotifications();
        notifyButton.SetActive(false);
    }
}
