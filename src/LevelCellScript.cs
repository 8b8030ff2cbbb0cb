using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelCellButtonScript : MonoBehaviour {
    [HideInInspector]
    public int level_id;

    public void ButtonTapped () {
        UIManager.instance.LevelCellTapped(this);
    }
}

/// <summary>
/// One level cell of a stage page: open or closed, marked when solved, scaled in and out.
/// </summary>
public class LevelCellScript : LevelCellButtonScript {
    public Button button;
    public Text label;
    public GameObject solvedMark;

    float aimScale;

    public void UpdateCell (bool unlocked, bool solved) {
        button.interactable = unlocked;
        solvedMark.SetActive(solved);
    }

    public void ShowNow () {
        StopCoroutine("Scale_CR");
        transform.localScale = Vector3.one;
    }

    public void HideNow () {
        StopCoroutine("Scale_CR");
        transform.localScale = Vector3.zero;
    }

    public void Show (int i) {
        aimScale = 1;
        StopCoroutine("Scale_CR");
        StartCoroutine("Scale_CR", i);
    }

    public void Hide (int i) {
        aimScale = 0;
        StopCoroutine("Scale_CR");
        StartCoroutine("Scale_CR", i);
    }

    /// <summary>
    /// Waits i steps of 0.05 s, then eases the scale to aimScale, in unscaled time.
    /// </summary>
    IEnumerator Scale_CR (int i) {
        float elapsedTime = -0.05f * i;
        float duration = 0.2f;
        float startScale = transform.localScale.x;

        while (elapsedTime < duration) {
            if (elapsedTime >= 0) {
                transform.localScale = Vector3.one * RSLerp.EaseOutCubic(startScale, aimScale, elapsedTime, duration);
            }
            yield return new WaitForEndOfFrame();
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
        }

        transform.localScale = Vector3.one * aimScale;
    }
}
