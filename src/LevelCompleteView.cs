/*
 * The screen shown after a level. Show opens the view, writes the level and solved-count labels,
 * and unlocks a stage on StageView when an id above 0 is given. crossPromoEnabled reads and
 * toggles the promo object bound to the PushItem.
 */
using UnityEngine;
using UnityEngine.UI;
using DigIt;

public class LevelCompleteView : ViewScript {
	public static LevelCompleteView instance;

	public Text levelLabel;
	public Text solvedLabel;
	public PushItem pushItem;

	public bool crossPromoEnabled {
		get { return pushItem.bindObj.activeSelf; }
		set { pushItem.bindObj.SetActive(value); }
	}

	public override void Awake () {
		instance = this;
		base.Awake();
	}

	/// <summary>
	/// An unlockedStageID above 0 is the stage that this completion unlocks.
	/// </summary>
	public void Show (int level_id, int unlockedStageID, int numSolvedLevels) {
		Show();
		levelLabel.text = GameManager.LevelText(level_id);
		solvedLabel.text = numSolvedLevels.ToString();
		if (unlockedStageID > 0) {
			StageView.instance.Unlock(unlockedStageID);
		}
	}
}
