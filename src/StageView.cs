/*
 * Shows the stage selection screen, reachable through the static instance. Show rebuilds and
 * positions the stage picker, then scrolls the vertical layout to a remembered level cell. Unlock
 * rebuilds the picker and plays one stage's unlock sequence instead.
 */
using DigIt;
using System.Collections;
using UnityEngine;

public class StageView : ViewScript {
    public static StageView instance;
    
    public StagePicker2 stagePicker;

    LevelCellButtonScript levelButton;

    public override void Awake () {
        // The picker reads StageView.instance for its region width.
        instance = this;
        base.Awake();
        
    }

    public override void Show () {
        base.Show();

        // Init must come before Setup, which indexes into the pages Init builds.
        stagePicker.Init();
        stagePicker.Setup();

        StartCoroutine("ScrollToCell_CR");
    }

    public void Unlock (int stageID) {
        base.Show();
        stagePicker.Init();
        stagePicker.Unlock(stageID);
    }

    /// <summary>
    /// Only remembers the cell; the scroll happens on the next Show.
    /// </summary>
    public void ScrollToCell (LevelCellButtonScript levelButton) {
        this.levelButton = levelButton;
    }

    IEnumerator ScrollToCell_CR () {
        yield return new WaitForEndOfFrame();

        if (levelButton != null) {
            float cellY = levelButton.transform.localPosition.y;
            Debug.Log("levelButton position: " + cellY);
            Transform levelGrid = levelButton.transform.parent;
            float cellYInStage = cellY + levelGrid.localPosition.y;
            Debug.Log("levelGrid position: " + levelGrid.localPosition);
            Transform stageObject = levelGrid.parent;
            // Sums the local y of cell, grid and stage object to get the cell's height within the
            // layout content.
            float cellYInContent = cellYInStage + stageObject.localPosition.y;
            Debug.Log("stageObject position: " + (stageObject.localPosition + layout.padding.top * Vector3.up));
            RectTransform tRN = layout.transform as RectTransform;
            float viewHeight = (layout.transform.parent as RectTransform).rect.height;
            // Adds half the view height to centre the cell, then clamps between −content height
            // and 0. Example: a cell at −900 in a 600-high view gives −600, so the content moves
            // up 600.
            float contentY = Mathf.Min(Mathf.Max(cellYInContent + viewHeight/2, -tRN.rect.height), 0f);
            Debug.Log("Cell position: " + (-contentY));
            tRN.anchoredPosition = Vector2.down * contentY;
        }
    }
}
