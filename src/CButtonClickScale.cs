/*
 * Scales a UI target up when clicked and holds that size until reset. A click tweens the target to
 * m_EnterScale once, and isClickLock_ then blocks further clicks until ResetDefault runs.
 * ResetDefault snaps the target back to m_DefaultScale and clears the lock; OnEnable calls it, and
 * so do the option buttons when they reset. Clicks are also ignored while
 * CKnowledgeQASubjectSelect.IsOptionHandle is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CButtonClickScale : MonoBehaviour,
                                    IPointerEnterHandler,
                                    IPointerExitHandler,
                                    IPointerDownHandler,
                                    IPointerUpHandler,
                                    IPointerClickHandler
{
    public GameObject m_DoScaleTarget;
    public Vector3 m_ClickScale = new Vector3(0.8f, 0.8f, 1f);
    public Vector3 m_EnterScale = new Vector3(1.3f, 1.3f, 1f);
    public Vector3 m_DefaultScale = Vector3.one;

    protected bool isHandler;

    /// <summary>
    /// Set by the first accepted click and cleared only by ResetDefault.
    /// </summary>
    protected bool isClickLock_;

    /// <summary>
    /// Without a target, the component scales itself. Awake sets this fallback, so it holds before
    /// OnEnable's ResetDefault reads m_DoScaleTarget.
    /// </summary>
    private void Awake()
    {
        if (m_DoScaleTarget == null)
        {
            m_DoScaleTarget = this.gameObject;
        }
    }

    private void OnEnable()
    {
        ResetDefault();
    }

    private void OnDisable()
    {
        if (m_DoScaleTarget != null)
        {
            // Disabling eases back to the default scale over 0.2 seconds with OutBack, whereas
            // ResetDefault sets it instantly.
            m_DoScaleTarget.transform.DOScale(m_DefaultScale, 0.2f).SetEase(Ease.OutBack);
        }
    }

    public void OnPointerDown(PointerEventData eventData) { }

    public void OnPointerEnter(PointerEventData eventData) { }

    public void OnPointerExit(PointerEventData eventData) { }

    public void OnPointerUp(PointerEventData eventData) { }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isClickLock_ || !CKnowledgeQASubjectSelect.IsOptionHandle) { return; }

        isClickLock_ = true;
        m_DoScaleTarget.transform.DOScale(m_EnterScale, 0.2f).SetEase(Ease.OutBack);
    }

    public void ResetDefault()
    {
        isHandler = false;
        isClickLock_ = false;
        // Sets the scale directly with no tween, so the default size shows in the same frame.
        m_DoScaleTarget.transform.localScale = m_DefaultScale;
    }
}
