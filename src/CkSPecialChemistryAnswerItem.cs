/*
 * Draggable answer card on a UI canvas: dragging moves it with the pointer, and on release it
 * snaps back to the position captured in Awake unless AnswerRightAction has marked it correct,
 * which also hides it. AnswerErrorAction and OnActive(true) clear that mark and reset the card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CkSPecialChemistryAnswerItem : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{

    public int Id { set; get; }
    private Vector2 m_origionPos;
    [SerializeField]
    private Canvas canvas;
    private RectTransform m_rectTransform;
    private CanvasGroup m_CanvasGroup;
    private Text m_text;
    public GameObject cachedGamObject { private set; get; }

    private bool hasCorrect;       //用来判断是否完成了答案的标记

    void Awake()
    {
        cachedGamObject = this.gameObject;
        m_rectTransform = this.GetComponent<RectTransform>();
        m_CanvasGroup = this.GetComponent<CanvasGroup>();
        m_text = this.GetComponentInChildren<Text>();
        m_origionPos = m_rectTransform.anchoredPosition;
    }

    void Start()
    {

    }

    #region Event
    public void AnswerRightAction()
    {
        hasCorrect = true;
        cachedGamObject.SetActive(false);
    }

    public void AnswerErrorAction()
    {
        hasCorrect = false;
        OnReset();
    }
    #endregion

    public void Init(int id, string str)
    {
        Id = id;
        m_text.text = str;
    }
    public void OnActive(bool isActive)
    {
        cachedGamObject.SetActive(isActive);
        if (isActive)
        {
            hasCorrect = false;
            OnReset();
        }
    }
    #region Drag Handler
    /// <summary>
    /// Without raycast blocking, pointer events during the drag pass through the card, so a drop
    /// target underneath can receive them.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        //拖动中不触发射线
        m_CanvasGroup.blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Pointer delta is in screen pixels; dividing by the canvas scale factor converts it to
        // canvas units, e.g. a 10 pixel move at scale 2 moves the card 5 units.
        m_rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_CanvasGroup.blocksRaycasts = true;
        if (!hasCorrect)
        {
            OnReset();
        }
    }

    private void OnReset()
    {
        if (!cachedGamObject.activeSelf)
        {
            cachedGamObject.SetActive(true);
        }
        m_CanvasGroup.blocksRaycasts = true;
        m_rectTransform.anchoredPosition = m_origionPos;
    }

    #endregion
}
