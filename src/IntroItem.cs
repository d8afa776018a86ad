/*
 * Fills an Image with the sprite for a URL, first trying the optional SetSpr lookup and otherwise
 * downloading it through NetworkMgr. It then doubles the native size and invokes the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IntroItem : MonoBehaviour
{
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    public void InitIntroItem(string url, Action callback = null, Func<string, Sprite> SetSpr = null)
    {
        // Cleared first so an earlier sprite does not stay visible while a download is pending.
        image.sprite = null;
        var spr = SetSpr?.Invoke(url);
        if (spr == null)
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(url,
                (isSuccess, msg, sprite) =>
                {
                    // If the download fails, the image stays empty and the callback is never
                    // invoked.
                    if (isSuccess)
                    {
                        image.sprite = sprite;
                        image.SetNativeSize();
                        image.GetComponent<RectTransform>().sizeDelta =
                            2 * image.GetComponent<RectTransform>().sizeDelta; //图集资源 为了减小图集资源 缩小到0.5倍需要补偿成两倍
                        callback?.Invoke();
                    }
                });
            return;
        }


        image.sprite = spr;
        image.SetNativeSize();
        image.GetComponent<RectTransform>().sizeDelta =
            2 * image.GetComponent<RectTransform>().sizeDelta; //图集资源 为了减小图集资源 缩小到0.5倍需要补偿成两倍
        callback?.Invoke();
    }
}
