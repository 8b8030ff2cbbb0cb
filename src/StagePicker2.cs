/*
 * Runs a horizontal carousel with one page per stage. Init rebuilds the pages from the local stage
 * list and sizes the content strip, then Setup jumps to the player's current stage. Dragging moves
 * pos directly. Release, button taps and Unlock call ScrollToIndex, which sets an eased target
 * that Update follows while free is true. UpdateScroll writes pos to the strip and swaps page
 * animations when index leaves lastIndex, so Init must run before Setup or Unlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DigIt;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class StagePicker2 : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler {

    [HideInInspector]
    public List<StageScript> stageSections = new List<StageScript>();
    public RectTransform rTRN;
    public GameObject prefab;
    /// <summary>
    /// Smoothed drag velocity in canvas units per drag event; OnEndDrag multiplies it by
    /// speedFactor to project where a fling would land.
    /// </summary>
    float speedX;
    float speedFactor = 13;
    float min;
    float max;

    float width;
    float margin;
    [HideInInspector]
    public int index;
    [HideInInspector]
    public int lastIndex;
    [HideInInspector]
    public bool free = false;
    public Button leftButton;
    public Button rightButton;
    public Button closeButton;

    float scale;

    float aimPosX;
    float fromPosX;
    float fromTime;
    float scrollDuration;

    Vector2 pos;

    public void Init () {
        for (int i = 0; i < stageSections.Count; i++) {
            Destroy(stageSections[i].gameObject);
        }
        stageSections.Clear();

        // The template is active only while cloning, so the clones start active; it is switched
        // off again at the end.
        prefab.SetActive(true);

        int amount = 0;
        Vector2 regionSize = rTRN.sizeDelta;

        float regionWidth = (StageView.instance.transform as RectTransform).rect.width;
        float viewWidth = (prefab.transform as RectTransform).rect.width;
        // margin centres one page in the region. Example: a region of 1000 and a page of 600 give
        // margin 200 and gap 100, so page i sits at 200 + 700·i, and three pages need a strip of
        // 1800 + 200 + 400 = 2400.
        margin = (regionWidth - viewWidth) / 2;

        float gap = margin / 2;
        // One page per stage, side by side, each one view width and a gap apart.
        LocalDB localDB = GameManager.instance.localDB;
        for (int i = 0; i < localDB.stages.Count; i++) {
            LocalDB.Stage stage = localDB.stages[i];
            StageScript section = Instantiate(prefab).GetComponent<StageScript>();
            section.transform.SetParent(rTRN);
            section.Setup(stage.stage_id, i + 1, stage.title, GameManager.instance.themePack.themeList[stage.theme], stage);
            section.Init(localDB.IsStageLocked(stage), stage.version > LocalDB.VERSION, stage.SecondsTilRelease());
            section.rTRN.anchoredPosition = new Vector2(margin + i * (viewWidth + gap), 0);
            stageSections.Add(section);
            amount++;
        }
        regionSize.x = viewWidth * amount + gap * (amount-1) + margin * 2;
        rTRN.sizeDelta = regionSize;

        // Converts pointer deltas from screen pixels into canvas units while dragging.
        scale = regionWidth * 1f / Screen.width;
        Debug.Log("scale:" + scale);

        prefab.SetActive(false);
    }

    public void Setup () {
        // Stage id n maps to page n − 1; an id of zero or less keeps the previous index.
        int stageID = GameManager.instance.localDB.GetStageIDforLevel(GameManager.instance.playerData.level_id);
        if (stageID > 0) {
            index = stageID - 1;
        }

        width = rTRN.rect.width;
        pos = rTRN.anchoredPosition;

        // An index past the last page leaves the strip unpositioned and the buttons untouched.
        if (index >= stageSections.Count) {
            Debug.Log("Stage index " + stageID + " does not exist, for level id: " + GameManager.instance.playerData.level_id);
            return;
        }

        // Shifts the strip so the chosen page sits at the left margin, which centres it. Example:
        // a page at 1600 with margin 200 gives pos.x −1400.
        pos.x = -stageSections[index].rTRN.anchoredPosition.x + margin;
        rTRN.anchoredPosition = pos;
        
        UpdateButtons();

        lastIndex = index;

        aimPosX = pos.x;

        for (int i = 0; i < stageSections.Count; i++) {
            if (i != index) {
                stageSections[i].HideNow();
            }
        }

        stageSections[index].ShowNow();
    }

    public void Unlock (int stageID) {
        // Setup runs first to refresh width and pos; stageID then overrides the page it chose.
        Setup();

        int i = stageID - 1;
        index = i;
        // With lastIndex equal to index, the later scroll does not trigger the Hide/Show swap.
        lastIndex = i;
        free = false;

        if (i < 0) {
            return;
        }

        // Starts on the page before the one being unlocked, so the coroutine can scroll into it;
        // the first stage has no page before it and starts on its own.
        pos.x = -(stageSections[Mathf.Max(i-1, 0)].rTRN.anchoredPosition.x - margin);
        rTRN.anchoredPosition = pos;

        // The buttons stay hidden until the scroll finishes, when Update's UpdateButtons brings
        // them back.
        if (leftButton != null) leftButton.gameObject.SetActive(false);
        if (rightButton != null) rightButton.gameObject.SetActive(false);
        if (closeButton != null) closeButton.gameObject.SetActive(false);

        for (int n = 0; n < stageSections.Count; n++) {
            if (n != index) {
                stageSections[n].HideNow();
            }
        }

        StopCoroutine("Unlock_CR");
        StartCoroutine("Unlock_CR", i);
    }

    IEnumerator Unlock_CR (int stageIndex) {
        // Waits half a second before scrolling, then 1.2 seconds more before the page plays its
        // unlock effect.
        yield return new WaitForSeconds(0.5f);
        ScrollToIndex(stageIndex);
        yield return new WaitForSeconds(1.2f);
        stageSections[stageIndex].Unlock();
        UpdateScroll();
        free = true;
    }

    public void OnBeginDrag (PointerEventData eventData) {
        free = false;
        speedX = 0;
        
        UpdateScroll();
    }

    public void OnDrag (PointerEventData data) {
        free = false;

        // Each event keeps 70% of the old speed and adds 30% of the new delta.
        speedX = 0.7f * speedX + 0.3f * data.delta.x * scale;
        pos.x += data.delta.x * scale;
        
        UpdateScroll();
    }

    public void OnEndDrag (PointerEventData eventData) {
        free = true;

        // If every page is 10000 or more units away, index is kept.
        float minDiff = 10000;
        int toIndex = index;
        for (int i = 0; i < stageSections.Count; i++) {
            // Distance between each page's aligned offset and the current offset pushed on by the
            // fling. Example: speedX −20 moves the landing point 260 units further left, toward
            // later pages.
            float diff = Mathf.Abs((stageSections[i].rTRN.anchoredPosition.x - margin + pos.x) + speedFactor * speedX);
            if (diff < minDiff) {
                minDiff = diff;
                toIndex = i;
            }
        }

        ScrollToIndex(toIndex);
    }

    public void ScrollToIndex (int toIndex) {
        index = toIndex;
        
        fromPosX = pos.x;
        fromTime = Time.time;
        aimPosX = margin - stageSections[index].rTRN.anchoredPosition.x;
        // Duration grows with the square root of the distance: 1400 units give 0.2 + 0.01 × √1400
        // ≈ 0.57 s.
        scrollDuration = 0.2f + 0.01f * Mathf.Sqrt(Mathf.Abs(fromPosX - aimPosX));

        free = true;
    }

    void Update () {
        if (!free) {
            return;
        }

        float time = Time.time - fromTime;
        if (time < scrollDuration) {
            pos.x = RSLerp.EaseOutCubic(fromPosX, aimPosX, time, scrollDuration);
            UpdateScroll();
        } else {
            // After the ease ends, pos is pinned to the target and the buttons are refreshed every
            // frame until a drag clears free.
            pos.x = aimPosX;
            UpdateScroll();
            UpdateButtons();
        }
    }

    void UpdateScroll () {
        rTRN.anchoredPosition = pos;
        if (index != lastIndex) {
            // The outgoing page plays its hide animation and the incoming page plays its show
            // animation.
            stageSections[lastIndex].Hide();
            stageSections[index].Show();
            lastIndex = index;
        }
    }

    void UpdateButtons () {
        if (rightButton != null) rightButton.gameObject.SetActive(index < stageSections.Count-1);
        if (leftButton != null) leftButton.gameObject.SetActive(index > 0);
        if (closeButton != null) closeButton.gameObject.SetActive(true);
    }

    public void LeftButtonTapped() {
        // Clamped at the ends, so a tap on the first page just re-scrolls to it.
        index = Mathf.Max(0, index - 1);
        ScrollToIndex(index);
        UpdateButtons();
    }

    public void RightButtonTapped() {
        index = Mathf.Min(stageSections.Count - 1, index + 1);
        ScrollToIndex(index);
        UpdateButtons();
    }
}
