/*
 * A numbered step button for one CKSlider segment. InitSliderButton stores the segment, its index
 * and the slider's callback, and labels the first child Text. On click, the listener added in
 * Start hands the index back to the slider, raises the segment's m_EventID through CKEventManager
 * when it is positive, and then runs OnClickButtonCallback. Hovering eases targetScale to 1.3 and
 * back to 1 over 0.2 seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CKSliderButton : MonoBehaviour,
                              IPointerEnterHandler,
                              IPointerExitHandler
{
    public GameObject targetScale;
    public Button m_btnSliderButton;
    public int m_Index;
    private CSliderEventInfo m_SliderEventInfo;
    private Vector3 m_EnterScale = new Vector3(1.3f, 1.3f, 1f);
    private Vector3 m_DefaultScale = Vector3.one;
    private Action<int> Callback;
    public Action OnClickButtonCallback;

    /// <summary>
    /// Falls back to a Button on this object when none is assigned. The listener reads Callback at
    /// click time, so InitSliderButton must have run before the first click.
    /// </summary>
    void Start()
    {
        if (m_btnSliderButton==null)
        {
            m_btnSliderButton = gameObject.GetComponent<Button>();
        }
        m_btnSliderButton.onClick.AddListener(() => {
            this.Callback(this.m_Index);
            this.OnClickEvent();
            this.OnClickButtonCallback?.Invoke();
        });
    }

    public void InitSliderButton(CSliderEventInfo info, int index,Action<int> callback)
    {
        this.m_SliderEventInfo = info;
        this.m_Index = index;
        if (gameObject.GetComponentInChildren<Text>() != null)
        {
            // Labels are 1-based: index 0 shows 1.
            gameObject.GetComponentInChildren<Text>().text = (m_Index+1).ToString();
        }
        this.Callback = callback;
    }


    private void OnClickEvent()
    {
        if (m_SliderEventInfo.m_EventID > 0)
        {
            CKEventManager.instance.NotifyKListener(m_SliderEventInfo.m_EventID);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (targetScale != null)
        {
            targetScale.transform.DOScale(m_EnterScale, 0.2f).SetEase(Ease.OutBack);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (targetScale!=null)
        {
            targetScale.transform.DOScale(m_DefaultScale, 0.2f).SetEase(Ease.OutBack);
        }
    }
}
