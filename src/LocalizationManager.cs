/*
 * Loads the localization file on the first lookup and caches it for later lookups. A missing file
 * leaves the cache empty, so every lookup returns its default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts by key from StreamingAssets/localization.json, when the game ships one.
/// </summary>
public static class LocalizationManager {

	[Serializable]
	public class LocalizationItem {
		public string key;
		public string value;
	}

	[Serializable]
	public class LocalizationData {
		public List<LocalizationItem> items;
	}

	static Dictionary<string, string> texts;

	public static string GetLocalizedValue (string key, string defaultValue) {
		if (texts == null) {
			texts = new Dictionary<string, string>();
			string path = Path.Combine(Application.streamingAssetsPath, "localization.json");
			if (File.Exists(path)) {
				foreach (LocalizationItem item in JsonUtility.FromJson<LocalizationData>(File.ReadAllText(path)).items) {
					// With duplicate keys, the later item wins.
					texts[item.key] = item.value;
				}
			}
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : defaultValue;
	}
}
