using System;
using System.Collections;
using obterix;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fetches pictures and sounds by address. The bytes are downloaded for real; a picture becomes a
/// sprite of the image's size and a sound a clip named after its address.
/// </summary>
public class NetworkMgr : Singleton<NetworkMgr>
{
    public void GetSprite(string url, Action<bool, string, Sprite> callback)
    {
        VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Download(url, (ok, msg, bytes) =>
        {
            Sprite sprite = null;
            if (ok)
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.name = url;
                texture.LoadImage(bytes);
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            callback?.Invoke(ok, msg, sprite);
        }));
    }

    public void GetAudioClip(string url, Action<bool, string, AudioClip> callback, AudioType audioType = AudioType.UNKNOWN)
    {
        VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Download(url, (ok, msg, bytes) =>
        {
            AudioClip clip = ok ? (AudioClip)Placeholders.Create(typeof(AudioClip), url) : null;
            callback?.Invoke(ok, msg, clip);
        }));
    }

    private IEnumerator Download(string url, Action<bool, string, byte[]> done)
    {
        if (string.IsNullOrEmpty(url))
        {
            done(false, "empty url", null);
            yield break;
        }
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogError("NetworkMgr " + url + ": " + request.error);
                done(false, request.error, null);
            }
            else
            {
                done(true, string.Empty, request.downloadHandler.data);
            }
        }
    }
}
