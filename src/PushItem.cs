/*
 * Shows one cross-promotion entry taken from XyxManager's list under pushKey, either as an image
 * or as an mp4 video. Downloaded media is cached on disk under a hash of its URL. OnClick reports
 * a click on the entry being shown and hands its index back, then asks for the next enabled index.
 * Start calls OnClick once to show the first entry. Media comes from the cache when it is there,
 * otherwise it is downloaded and saved. bindObj stays at zero scale until the media is ready, and
 * then Exposure is reported. Update copies video frames into the RawImage, and OnDestroy hands
 * back the index still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Obdatec;
using Obdatec.Extend;

public class PushItem : MonoBehaviour {
    public string pushKey = "adlist";
    public GameObject bindObj;

    VideoPlayer videoPlayer;
    RawImage rawImage;

    /// <summary>
    /// -1 means no entry is held, which is the case before the first OnClick and after the app
    /// starts quitting.
    /// </summary>
    private int dataIndex = -1;
    private XYXItem xyxItem;

    /// <summary>
    /// Start creates both cache folders under persistentDataPath if they are missing.
    /// </summary>
    public string videoCachePath{
        get{
            return Application.persistentDataPath + "/VideoCache/";
        }
    }

    public string imageCachePath{
        get{
            return Application.persistentDataPath + "/ImageCache/";
        }
    }
    void Start () {
        videoPlayer = GetComponent<VideoPlayer> ();
        rawImage = GetComponent<RawImage> ();
        if(!System.IO.Directory.Exists(videoCachePath)){
            System.IO.Directory.CreateDirectory(videoCachePath);
        }
        
        if(!System.IO.Directory.Exists(imageCachePath)){
            System.IO.Directory.CreateDirectory(imageCachePath);
        }
        
        OnClick ();
        
    }
    bool IsVideoLink(string url){
        // Only the "mp4" suffix is checked, and every other URL is treated as an image.
        if(url.EndsWith("mp4")){
            return true;
        }
        return false;
    }

    delegate void HandleFinishDownload (WWW www);

    /// <summary>
    /// finishFun runs only when the download had no error. www is disposed after finishFun returns,
    /// so the callback must read bytes or texture synchronously.
    /// </summary>
    IEnumerator DownLoad (string url , HandleFinishDownload finishFun) {
        var www = new WWW (url);
        yield return www;

        if (finishFun != null && www.error == null) {
            finishFun (www);
        } else {
            Debug.Log ("www error  =>   " + www.error);
        }
        www.Dispose ();
    }

    string SaveImageCache(string url , byte[] data){
        // The file name is url.GetHashCode(), and OnClick rebuilds the same path to check the
        // cache, so the two must keep the same scheme.
        string p = imageCachePath + url.GetHashCode()+".png";
        System.IO.File.WriteAllBytes(p , data);
        return p;
    }

    string SaveVideoCache(string url , byte[] data){
        string p = videoCachePath + url.GetHashCode()+".mp4";
        System.IO.File.WriteAllBytes(p , data);
        return p;
    }

    public void OnClick () {
        // On the first call from Start nothing is shown yet, so no click is reported.
        if (dataIndex >= 0) {
            handleClick ();
            // The current entry goes back to XyxManager before another one is requested.
            XyxManager.Instance.PushToEnablePushData (dataIndex ,pushKey);
        }


        int i = XyxManager.Instance.GetEnablePushIndex (pushKey);
        // When no entry is available the whole item is hidden.
        if (i < 0) {
            bindObj.SetActive (false);
            return;
        }

        dataIndex = i;
        xyxItem = XyxManager.Instance.GetPushData (dataIndex , pushKey);

        // Zero scale hides the item while its media loads, without deactivating anything.
        bindObj.transform.localScale = Vector3.zero;

        if(IsVideoLink(xyxItem.icon)){
            // A cached video is played straight from its file path and needs no download.
            string p = videoCachePath + xyxItem.icon.GetHashCode()+".mp4";
            if(System.IO.File.Exists(p)){
                Debug.Log("PushItem OnClick : " + p);
                videoPlayer.enabled = true;
                videoPlayer.url = p;
                 XyxManager.Instance.Exposure (xyxItem.adShowUrl , xyxItem.icon);
                bindObj.transform.localScale = Vector3.one;
                return;
            }
        }else{
            string p = imageCachePath + xyxItem.icon.GetHashCode()+".png";
            if(System.IO.File.Exists(p)){
                Debug.Log("PushItem OnClick : " + p);
                this.StartCoroutine (DownLoad ("file:///"+p, (WWW w) => {
                    rawImage.texture = w.texture;
                    videoPlayer.enabled = false;
                    XyxManager.Instance.Exposure (xyxItem.adShowUrl , xyxItem.icon);
                    bindObj.transform.localScale = Vector3.one;
                    return;
                }));
                return;
            }
        }


        // Cache miss: the media is downloaded from the icon URL itself.
        this.StartCoroutine (DownLoad (xyxItem.icon, (WWW w) => {

            Debug.Log("PushItem OnClick22 : " + xyxItem.icon);

            if(IsVideoLink(xyxItem.icon)){
                // The video is written to the cache first and then played from that saved path.
                videoPlayer.url = SaveVideoCache(xyxItem.icon,w.bytes);
                videoPlayer.enabled = true;
            }
            else{
                rawImage.texture = w.texture;
                videoPlayer.enabled = false;
                SaveImageCache(xyxItem.icon,w.bytes);
            }

             XyxManager.Instance.Exposure (xyxItem.adShowUrl , xyxItem.icon);
            bindObj.transform.localScale = Vector3.one;
            return;

        }));

    }
    void handleClick () {
        Debug.Log ("handleClick : " + dataIndex);
        XyxManager.Instance.handleClick (xyxItem);
    }
    /// <summary>
    /// While the VideoPlayer is enabled and has produced a frame, its texture is shown through the
    /// RawImage.
    /// </summary>
    void Update () {

        if (!videoPlayer.enabled || videoPlayer.texture == null)
            return;
        rawImage.texture = videoPlayer.texture;
    }

    void OnDestroy () {
        // XyxManager.Instance is checked because it may already be destroyed. OnApplicationQuit
        // sets dataIndex to -1 so that nothing is handed back while quitting.
        if (dataIndex >= 0 && XyxManager.Instance) {
            XyxManager.Instance.PushToEnablePushData (dataIndex , pushKey);
        }
    }

    void OnApplicationQuit () {
        dataIndex = -1;
    }
}
