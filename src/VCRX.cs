using UnityEngine;

/// <summary>
/// 视频播放控制 for the PC build: shows and hides the video player and plays a video given by
/// URL. The player sits under a root object that also holds the back button
/// (UICanvas/Panel/back), which Main_H5_win wires to close the video and show the browser again.
/// </summary>
public class VCRX : MonoBehaviour
{
    /// <summary>
    /// The object the video picture is shown on; it shows only while a video is loaded.
    /// </summary>
    public GameObject screen_;

    private string url_;

    public string Url
    {
        get { return url_; }
    }

    public bool IsPlaying
    {
        get { return screen_.activeSelf; }
    }

    /// <summary>
    /// Showing brings back the whole player root with its back button, which closing hides;
    /// hiding stops the video and clears the screen.
    /// </summary>
    public void Toggle(bool toggle)
    {
        if (toggle)
        {
            transform.parent.gameObject.SetActive(true);
        }
        else
        {
            screen_.SetActive(false);
        }
        gameObject.SetActive(toggle);
    }

    /// <summary>
    /// Starts the video at url from its beginning on the screen.
    /// </summary>
    public void PlayVedio(string url)
    {
        url_ = url;
        screen_.SetActive(true);
    }
}
