/*
 * Handles cross-promotion: Start downloads a JSON config from configUrl and, for each list key,
 * builds a pool of free item indexes 0 to n-1. GetEnablePushIndex takes an index out of the pool
 * and PushToEnablePushData returns it, so an index belongs to one caller until given back.
 * Exposure requests an item's show URL; handleClick opens its link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obdatec{
	[Serializable]
	public class XYXItem {
		public string icon;
		public string adShowUrl;
		public string link;
	}

	[Serializable]
	public class XyxList {
		public string key;
		public List<XYXItem> items;
	}

	[Serializable]
	public class XyxConfig {
		public List<XyxList> lists = new List<XyxList>();
	}

	/// <summary>
	/// Downloads the cross-promotion lists and hands out their item indexes, each to one user at a time.
	/// </summary>
	public class XyxManager : MonoBehaviour {
		public static XyxManager Instance;
		public string configUrl;

		XyxConfig config = new XyxConfig();
		Dictionary<string, List<int>> freeIndexes = new Dictionary<string, List<int>>();

		void Awake () {
			Instance = this;
		}

		IEnumerator Start () {
			WWW www = new WWW(configUrl);
			yield return www;
			// A failed download leaves no lists, so no item is ever handed out.
			if (www.error != null) {
				Debug.Log("XyxManager config error : " + www.error);
				yield break;
			}
			config = JsonUtility.FromJson<XyxConfig>(www.text);
			foreach (XyxList list in config.lists) {
				freeIndexes[list.key] = new List<int>();
				for (int i = 0; i < list.items.Count; i++) {
					freeIndexes[list.key].Add(i);
				}
			}
		}

		public int GetEnablePushIndex (string key) {
			List<int> free;
			// Gives -1 for an unknown key, before the download finishes or after it fails, or when
			// every index is taken.
			if (!freeIndexes.TryGetValue(key, out free) || free.Count == 0) {
				return -1;
			}
			// For example, a pool [0,1,2] hands out 0 and leaves [1,2]; returning 0 appends it,
			// giving [1,2,0].
			int index = free[0];
			free.RemoveAt(0);
			return index;
		}

		public void PushToEnablePushData (int index, string key) {
			freeIndexes[key].Add(index);
		}

		public XYXItem GetPushData (int index, string key) {
			return config.lists.Find(list => list.key == key).items[index];
		}

		public void Exposure (string adShowUrl, string icon) {
			Debug.Log("XyxManager Exposure : " + icon);
			new WWW(adShowUrl);
		}

		public void handleClick (XYXItem item) {
			Application.OpenURL(item.link);
		}
	}
}
