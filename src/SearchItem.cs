/*
 * A search-result row that shows a knowledge-point name, tints it while the pointer hovers, and
 * raises OnItemClick with its info when clicked. Because the row sits inside a scroll view, a drag
 * whose direction matches the outer ScrollRect's axis is passed on to that ScrollRect from begin
 * to end, so scrolling still works when a drag starts on a row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class SearchItem : MonoBehaviour
{
    [SerializeField] protected Text m_KnowledegeText;
    [SerializeField] protected Button m_Button;
    [SerializeField] protected Color m_DefaultColor;
    [SerializeField] protected Color m_EnterColor;

    [SerializeField] protected ScrollRect otherSR;
    private CSearchInfo info;
    private bool isOtherSRVertical;
    private bool isOtherSR;

    void Awake()
    {
        // Uses the serialized button if it is set, else the first Button in the children. otherSR
        // must be assigned, since its axis is read here once; later changes to that axis are not
        // seen.
        m_Button = m_Button != null ? m_Button : GetComponentInChildren<Button>();

        m_Button.onClick.AddListener(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger(EventTypeEnum.OnItemClick.GetHashCode(), info);
        });
        isOtherSRVertical = otherSR.vertical;
        UIEventListener.Bind(gameObject).onBeginDrag += OnBeginDrag;
        UIEventListener.Bind(gameObject).onDrag += OnDrag;
        UIEventListener.Bind(gameObject).onEndDrag += OnEndDrag;

        UIEventListener.Bind(gameObject).onPointerEnter += OnPointerEnter;
        UIEventListener.Bind(gameObject).onPointerExit += OnPointerExit;

    }
    public void Init(CSearchInfo searchInfo)
    {
        info = searchInfo;

        // Resets the color too, so a row re-initialized while highlighted starts in the default
        // color.
        m_KnowledegeText.text = info.m_KName.SubstringAddEndStr(20);
        m_KnowledegeText.color = m_DefaultColor;

    }
    private void OnPointerEnter(BaseEventData eventData)
    {
        m_KnowledegeText.color = m_EnterColor;
    }

    private void OnPointerExit(BaseEventData eventData)
    {
        m_KnowledegeText.color = m_DefaultColor;

    }
    #region ScrollerRect 拖拽事件

    private void OnBeginDrag(BaseEventData eventData)
    {
        PointerEventData PED = eventData as PointerEventData;
        // Direction is judged from the press point: a vertical outer view takes the drag when |dy|
        // > |dx|, e.g. a move of (10, 40), and a horizontal one when |dy| < |dx|. Equal moves go
        // to neither.
        float x = Mathf.Abs(PED.position.x - PED.pressPosition.x);
        float y = Mathf.Abs(PED.position.y - PED.pressPosition.y);
        if (isOtherSRVertical)
        {
            if (y > x)
            {
                isOtherSR = true;
                otherSR.OnBeginDrag(PED);
            }
        }
        else
        {
            if (y < x)
            {
                isOtherSR = true;
                otherSR.OnBeginDrag(PED);
            }
        }
    }
    private void OnDrag(BaseEventData eventData)
    {
        PointerEventData PED = eventData as PointerEventData;
        if (isOtherSR)
        {
            otherSR.OnDrag(PED);
        }
    }
    private void OnEndDrag(BaseEventData eventData)
    {
        PointerEventData PED = eventData as PointerEventData;
        if (isOtherSR)
        {
            // Clearing the flag here stops a later drag that fails the direction test from being
            // forwarded.
            isOtherSR = false;
            otherSR.OnEndDrag(PED);
        }
    }
    #endregion
}
