using UnityEngine;
using UnityEngine.UI;

public class CKImage : MonoBehaviour
{
    public Image m_Image;
    CKImageInfo m_KImageInfo = new CKImageInfo();
    private Sprite m_DefaultSprite;
    public RectTransform m_Target;

    // Use this for initialization
    void Start()
    {
        CKEventManager.instance.AddKEvent(ChangeImage);
    }

    private void OnDestroy()
    {
        CKEventManager.instance.RemoveKEvent(ChangeImage);
    }

    public void InitImage(CKImageInfo info)
    {
        m_KImageInfo = info;
        ChangeImage(0);
    }

    public void ChangeImage(int id)
    {
        if (m_KImageInfo.IsCanLoad(id))
        {
            m_Image.enabled = false;
        }
        if (m_KImageInfo.m_DicUIBaseMap.ContainsKey(id))
        {
            m_Target.anchoredPosition = m_KImageInfo.m_DicUIBaseMap[id].m_UIPos;
            m_Target.sizeDelta = m_KImageInfo.m_DicUIBaseMap[id].m_UIsizeDelta;
        }

    
    


        m_KImageInfo.GetSprite(id, sprite =>
        {
            m_Image.sprite = sprite;
            m_Image.enabled = true;
        });
    }
    /// <summary>
    /// 代表用于科学模块
    /// </summary>
    /// <param name="key"></param>
    /// <param name="info"></param>
    public void InitImageForScience(int key,CKImageInfo info)
    {
        m_KImageInfo = info;
        ChangeImage(key);
    }
    /// <summary>
    /// 用于力学模块使用
    /// </summary>
    /// <param name="key"></param>
    /// <param name="info"></param>
    public void InitImageForPhysics(int key, CKImageInfo info)
    {
        m_KImageInfo = info;
        ChangeImage(key);
    }
}
