using System;
using UnityEngine;
using UnityEngine.iOS;

/// <summary>
/// Registers for notifications and keeps the device token, as hex, once the device gives one.
/// </summary>
public class RSNotificationManager : MonoBehaviour {
	public static RSNotificationManager instance;

	void Awake () {
		instance = this;
	}

	public void RegisterForNotifications () {
		NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
	}

	void Update () {
		if (NotificationServices.deviceToken != null && !NotificationsAccepted()) {
			PlayerPrefs.SetString("device_token_hex", BitConverter.ToString(NotificationServices.deviceToken).Replace("-", ""));
		}
	}

	public bool NotificationsAccepted () {
		return PlayerPrefs.GetString("device_token_hex", "") != "";
	}
}
