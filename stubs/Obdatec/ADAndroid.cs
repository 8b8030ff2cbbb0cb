// Stand-in for the Android ad SDK: every ad exists, is ready and opens in every level, and a
// video reports itself watched to its end the way the SDK does.
using UnityEngine;

namespace Obdatec {
	public class ADAndroid : ADBase {
		public override void OpenAd (string adName) {
			Debug.Log("ADAndroid OpenAd : " + adName);
			GameObject.Find("ADManager").SendMessage("VideoCallBack", adName + "#True");
		}
		public override void OpenAd (string adName, int width, int height, int x, int y) {
			Debug.Log("ADAndroid OpenAd : " + adName + " " + width + "x" + height + " at " + x + "," + y);
		}
		public override void CloseAd (string adName) { }
		public override bool IsAdReady (string adName) { return true; }
		public override bool IsAdBeOpenInLevel (string adName, int level) { return true; }
		public override string GetAdPositionParam (string adName, string param) { return ""; }
		public override bool IsAdTypeExist (string adName) { return true; }
		public override int GetVideoLimitOpenNum () { return -1; }
	}
}
