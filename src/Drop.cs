/*
 * A draggable answer chip that shows either a downloaded image or the text from its GridDropInfo.
 * When a drag begins, the chip moves under parent, draws last and turns off its own raycasts, so
 * the Slot beneath the pointer receives the drop. ResetPos sends the chip back to mInfo.m_UIPos;
 * this happens when a Slot refuses the chip or when another chip is dragged over it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Drop : MonoBehaviour,IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler
{
    private Image img;
    public Text text;
    public RectTransform parent;//自己的父节点
    private RectTransform rectTransfrom;//自己
    [SerializeField]
    private Canvas canvas;

    public GridDropInfo mInfo;

    private Image imgRect;

    void Awake() {
        rectTransfrom = GetComponent<RectTransform>();
        imgRect = GetComponent<Image>();
        img = imgRect;
        // The canvas scale factor converts drag deltas, so the scene needs a CKUIManager with a
        // Canvas.
        canvas = FindObjectOfType<CKUIManager>().GetComponent<Canvas>();
        transform.SetAsLastSibling();
    }

    public void Init(GridDropInfo info)
    {
        // The sprite callback writes to img, the chip's own Image, only when the download succeeds.
        Singleton<NetworkMgr>.GetInst().GetSprite(info.img, (isSuccees, msg, sprite) =>
        {
                if (!isSuccees) return;
           
                img.sprite = sprite;
                img.SetNativeSize();
                img.gameObject.SetActive(true);
                text.gameObject.SetActive(false);
            
        });
        // The text is set even when an image arrives later; a successful download hides it.
        text.text = info.content;
        mInfo = info;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        gameObject.transform.SetParent(parent);
        imgRect.raycastTarget = false;
        transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Pointer deltas are in screen pixels; dividing by the scale factor gives canvas units, so
        // a 10-pixel drag at factor 2 moves the chip 5 units.
        rectTransfrom.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        imgRect.raycastTarget = true;

    }

    public void ResetPos() 
    {
        transform.SetParent(parent);
        rectTransfrom.anchorMin = new Vector2(0.5f, 0.5f);
        rectTransfrom.anchorMax = new Vector2(0.5f, 0.5f);
        transform.SetAsLastSibling();
		rectTransfrom.DOAnchorPos(mInfo.m_UIPos, 0.5f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Reacts only while another chip is dragged over this one; the dragged chip ignores
        // raycasts, so this chip is the one hit and it returns home.
        if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<Drop>())
        {
            ResetPos();
        }
    }
}
