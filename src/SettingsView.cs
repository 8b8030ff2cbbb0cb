/*
 * The settings screen; soundOn is stored in PlayerPrefs as 1 or 0 and defaults to on.
 */
using UnityEngine;

public class SettingsView : ViewScript {
	public static SettingsView instance;

	public bool soundOn {
		get { return PlayerPrefs.GetInt("sound_on", 1) == 1; }
		set { PlayerPrefs.SetInt("sound_on", value ? 1 : 0); }
	}

	public override void Awake () {
		instance = this;
		base.Awake();
	}
}
