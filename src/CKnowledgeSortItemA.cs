using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item on the A side of the sort exercise: the piece that is dropped onto a
/// CKnowledgeSortItemB, showing its text and, when it has one, its picture.
/// </summary>
public class CKnowledgeSortItemA : MonoBehaviour
{
    [SerializeField]
    protected Text m_text = null;

    [SerializeField]
    protected Image m_image = null;

    protected CKnowledgeSortItemAInfo info_ = null;

    protected RectTransform rectTransform = null;

    public CKnowledgeSortItemAInfo Info
    {
        get { return info_; }
    }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void Init(CKnowledgeSortItemAInfo cKnowledgeSortItemAInfo)
    {
        info_ = cKnowledgeSortItemAInfo;

        rectTransform.sizeDelta = info_.m_UIsizeDelta;
        rectTransform.anchoredPosition = info_.m_UIPos;

        m_text.text = info_.m_content;

        if (m_image != null)
        {
            m_image.enabled = !string.IsNullOrEmpty(info_.m_imgUrl);
            if (m_image.enabled)
            {
                Singleton<NetworkMgr>.GetInst().GetSprite(info_.m_imgUrl, (isSuccess, msg, sprite) =>
                {
                    m_image.sprite = sprite;
                });
            }
        }
    }
}
