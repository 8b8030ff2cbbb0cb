/*
 * Base class for UI screens. Show and Hide toggle the container and the optional layout, and Show
 * also fades the optional fade image's alpha from 0 to 0.5 over one second. Awake hides the view,
 * so each screen starts hidden until it is shown. The button handlers forward to UIManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using DigIt;

public class ViewScript : MonoBehaviour {

	public GameObject container ;
	public UnityEngine.UI.Image fade;
	public LayoutGroup layout;

	public virtual void Awake () {
		Hide();
	}

	public virtual void Hide () {
		container.SetActive(false); 
		if (layout != null) {
			layout.enabled = false;
		}

	}
	public virtual void Show () {
		container.SetActive(true);
		if (layout != null) {
			layout.enabled = true;
		}
		if (fade != null) {
			// The fade is started by name, so it can also be stopped by the same name.
			StartCoroutine("ShowFade");
		}
	}

	IEnumerator ShowFade () {
		float elapsedTime = 0f;  
		float duration = 1f;     
		
		float startAlpha = 0f;
		float endAlpha =  0.5f;
		
		Color c = fade.color;
		c.a = startAlpha;
		fade.color = c;

		while (elapsedTime < duration) {
			c.a = RSLerp.EaseInOut(startAlpha, endAlpha, elapsedTime, duration);
			fade.color = c;

			yield return new WaitForEndOfFrame();
			// Unscaled time lets the fade run while timeScale is 0. Clamping to duration makes the
			// last step land exactly on the end.
			elapsedTime = Mathf.Min( duration, elapsedTime + Time.unscaledDeltaTime );
		}    

		// Makes sure the final alpha is exactly endAlpha after the loop.
		c.a = endAlpha;
		fade.color = c;
	}

    public virtual void HomeButtonTapped () {
		UIManager.StateDidChange (GameState.mainView);
	}
	public virtual void BackButtonTapped () {
        UIManager.instance.BackButtonTapped();		
	}
	public virtual void StageButtonTapped () {
		UIManager.StateDidChange (GameState.stageView);
	}
	public virtual void ShopButtonTapped () {
		UIManager.StateDidChange (GameState.shopView);
	}
	public virtual void SettingsButtonTapped () {
		UIManager.StateDidChange (GameState.settingsView);
	}
}
