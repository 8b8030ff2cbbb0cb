using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

/// <summary>
/// Copies the VideoPlayer texture into the RawImage every frame once one exists.
/// </summary>
public class test : MonoBehaviour {
    
    VideoPlayer videoPlayer;
    RawImage rawImage;
    // Use this for initialization
    void Start () {
        videoPlayer = GetComponent<VideoPlayer>();
        rawImage= GetComponent<RawImage>();
    }
    
    // Update is called once per frame
    void Update () {

        if( videoPlayer.texture == null)
        return;
        rawImage.texture = videoPlayer.texture;
    }
}
