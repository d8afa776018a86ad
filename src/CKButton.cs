using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CKButton : MonoBehaviour
{
    public Text m_ButtonTips;
    public Image m_ButtonImage;
    public Button m_Button;
    /// <summary>
    /// 精灵转化
    /// </summary>
    public Sprite m_normalSprite;
    public Sprite m_highlightedSprite;
    public Sprite m_pressedSprite;

    public RectTransform m_Target;
    CKButtonInfo m_CKBInfo = new CKButtonInfo();
    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponent<RectTransform>().SetAsLastSibling();

        if (m_Button != null)
        {
            m_Button.onClick.AddListener(() =>
            {
                Debug.Log("CKButton:" + m_CKBInfo.m_nEventID);
                CKEventManager.instance.NotifyKListener(m_CKBInfo.m_nEventID);

            });
        }
    }

    public void InitButton(CKButtonInfo info)
    {
        m_CKBInfo = info;
        m_ButtonTips.text = info.m_strTips;
        if (info.m_strImageURL.Length > 0)
        {
        
            if (info.m_strImageURL.Length > 0)
            {
                Singleton<NetworkMgr>.GetInst().GetSprite(info.m_strImageURL, (isSuccess, msg, sprite) =>
                {
                    m_ButtonImage.sprite = sprite;
               
                    SetSpriteSwap();
                });
        

            }
            m_ButtonImage.SetNativeSize();
        }
        m_Target.anchoredPosition = info.m_UIPos;
        m_Target.sizeDelta = info.m_UIsizeDelta;
        

    }

    void SetSpriteSwap()
    {
        SpriteState spriteState;
        spriteState = new SpriteState();
        if (m_CKBInfo.m_HighlightedSpriteUrl.Length > 0)
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(m_CKBInfo.m_HighlightedSpriteUrl, (isSuccess, msg, sprite) =>
            {
                m_highlightedSprite = sprite;
                spriteState.highlightedSprite = m_highlightedSprite;
                m_Button.spriteState = spriteState;
            });
        }
        else
        {
            spriteState.highlightedSprite = null;
        }
        if (m_CKBInfo.m_PressedSpriteUrl.Length > 0)
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(m_CKBInfo.m_PressedSpriteUrl, (isSuccess, msg, sprite) =>
            {
                m_pressedSprite = sprite;
                spriteState.pressedSprite = m_pressedSprite;
                m_Button.spriteState = spriteState;
            });
        }
        else
        {
            spriteState.pressedSprite = null;
        }

        m_Button.spriteState = spriteState;
    }

    public void InitButtonForPhysics(CKButtonInfo info)
    {
        {
            m_CKBInfo = info;
            m_ButtonTips.text = info.m_strTips;
            if (info.m_strImageURL.Length > 0)
            {
                if (info.m_strImageURL.Length > 0)
                {
                    Singleton<NetworkMgr>.GetInst().GetSprite(info.m_strImageURL, (isSuccess, msg, sprite) =>
                    {
                        m_ButtonImage.sprite = sprite;
                     
                    });
                }
                m_ButtonImage.SetNativeSize();
            }

            m_Target.sizeDelta = info.m_UIsizeDelta;
        }
    }
}
