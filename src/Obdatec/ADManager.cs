/*
 * Sends ad requests to a backend held in mInterface, and keeps per-ad callbacks that fire once
 * when a video result comes back through VideoCallBack. mInterface must be set before any call
 * that forwards to it, which init does by creating ADAndroid if none is set. OpenAd with a
 * callback stores the callback and mutes sound. VideoCallBack turns sound back on, parses the
 * result, runs the stored callbacks and drops them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Obdatec.Extend;

namespace Obdatec{
	public class ADManager : MonoSingleton<ADManager, ADBase>, SingletonInterface<ADManager>
	{
		public void init(){
			if (mInterface == null) {
				mInterface = new ADAndroid();
			}
		}
		
		/// <summary>
		/// Callbacks are keyed by ad name. Opening the same ad again before its result arrives
		/// combines the callbacks into one multicast delegate, so each of them runs once.
		/// </summary>
		Dictionary<string , System.Action<bool>> callFunDt = new Dictionary<string, Action<bool>>();
		private void AddCallBackFun(string adName , System.Action<bool> callBackFun){
			if(callBackFun == null){
				throw new System.Exception("AddCallBackFun callBackFun is null !");
			}
			
			if(callFunDt.ContainsKey(adName)){
				callFunDt[adName] += callBackFun;
			}else{
				callFunDt.Add(adName , callBackFun);
			}
		}
		
		public void OpenAd (string adName,System.Action<bool> callBackFun=null) {
			Debug.Log("ADManger OpenAd : " + adName);
			// On the Windows player the callback is stored but the request never reaches the
			// backend.
			if (Application.platform == RuntimePlatform.WindowsPlayer) {
				AddCallBackFun(adName , callBackFun);
				return;
			}
			
			if(callBackFun!=null){
				AddCallBackFun(adName , callBackFun);
				Sound.SoundMute();
			}
			
			
			mInterface.OpenAd (adName);
		}
		
		public void OpenAd (string adName , int width , int height , int x , int y) {
			mInterface.OpenAd (adName , width , height ,  x , y);
		}
		
		
		public void OpenAd (string adName , int width , int height , int x , int y , int WINSIZE_Width , int WINSIZE_Height) {
			// Maps design-space coordinates to the real screen. For example, width 200 with
			// WINSIZE_Width 720 on a 1080-wide screen gives 200*1080/720 = 300. Multiplying before
			// dividing keeps integer precision.
			int _width = width * Screen.width / WINSIZE_Width;
			int _height = height * Screen.height / WINSIZE_Height;
			int _x = x * Screen.width / WINSIZE_Width;
			int _y = y * Screen.height / WINSIZE_Height;
			
			OpenAd (adName , _width , _height , _x , _y);
		}
		
		public void CloseAd (string adName) {
			Debug.Log("ADManger CloseAd : " + adName);
			mInterface.CloseAd (adName);
		}
		
		public bool IsAdReady (string adName) {
			// In the Windows editor every ad reports as ready.
			if (Application.platform == RuntimePlatform.WindowsEditor) {
				Debug.Log("Application.platform == RuntimePlatform.WindowsEditor"); 
				return true;
			}
			return mInterface.IsAdReady (adName);
		}
		public bool IsAdBeOpenInLevel (string adName , int level) {
			return mInterface.IsAdBeOpenInLevel (adName , level);
		}
		
		public void VideoCallBack (string param) {
			Sound.SoundOpen();
			// Expects "adName#true" or "adName#false". A param with no '#' makes paramResult[1]
			// throw.
			string[] paramResult = param.Split('#');
			
			string adName = paramResult[0];
			bool playEnd = Convert.ToBoolean(paramResult[1]);
			
			if(!callFunDt.ContainsKey(adName))
			return;
			callFunDt[adName](playEnd);
			// Removing the entry after invoking it makes each registration single-use.
			callFunDt[adName] = null;
			callFunDt.Remove(adName);
		}
		public string GetAdPositionParam (string adName , string param) {
			return mInterface.GetAdPositionParam (adName , param);
		}
		public bool IsAdTypeExist(string adName){
			return mInterface.IsAdTypeExist(adName);
		}
		
		public int GetVideoLimitOpenNum(){
			return mInterface.GetVideoLimitOpenNum();
		}
	}
}
