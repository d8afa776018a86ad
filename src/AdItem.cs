/*
 * Loads an ad image from a URL through NetworkMgr and shows it when the download succeeds. The
 * requested size is applied either way, so a failed load still keeps its layout slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdItem : MonoBehaviour
{
    private Image m_Image;

    private void Awake()
    {
        m_Image = GetComponent<Image>();
    }

    public void Init(string url, Vector2 size)
    {
        Singleton<NetworkMgr>.GetInst().GetSprite(url, (isSuccess, msg, sprite) =>
        {
            if (isSuccess)
            {
                m_Image.sprite = sprite;
                m_Image.rectTransform.sizeDelta = size;
            }
            else
            {
                m_Image.rectTransform.sizeDelta = size;
            }
        });
    }
}
