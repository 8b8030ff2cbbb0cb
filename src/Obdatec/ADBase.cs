/*
 * Declares what an ad backend must supply, keyed by ad name: opening, closing, and queries on
 * readiness, placement and video limits.
 */
namespace Obdatec{
	/// <summary>
	/// The ad backend that ADManager hands every call to.
	/// </summary>
	public abstract class ADBase {
		/// <summary>
		/// ADAndroid reports the result by sending ADManager a VideoCallBack message holding the ad
		/// name plus "#True".
		/// </summary>
		public abstract void OpenAd (string adName);
		public abstract void OpenAd (string adName , int width , int height , int x , int y);
		public abstract void CloseAd (string adName);
		public abstract bool IsAdReady (string adName);
		public abstract bool IsAdBeOpenInLevel (string adName , int level);
		public abstract string GetAdPositionParam (string adName , string param);
		public abstract bool IsAdTypeExist (string adName);
		public abstract int GetVideoLimitOpenNum ();
	}
}
