/*
 * Splits a UI slider into consecutive segments, each a CSliderEventInfo whose m_fMaxValue ends it,
 * and keeps the handle inside the current segment. SetPointsEvent builds one numbered
 * CKSliderButton per segment when there are at least two, and a button click jumps to its segment
 * through SetMaxValue. When the value reaches the segment end, the segment's end event goes
 * through CKEventManager and the next segment becomes current, wrapping to the first after the
 * last. The drag, pointer and end callbacks let the owner follow progress within the current
 * segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// m_EventID is raised when the segment's step button is clicked, and m_EndEventID when the slider
/// reaches m_fMaxValue; IDs of zero or below are skipped.
/// </summary>
public class CSliderEventInfo
{
	public float m_fMaxValue;
	public int m_EndEventID;
	public int m_EventID;
}

public class CKSlider : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Slider m_Slider;
	public GameObject m_SliderButtonLayOut;
    public CKSliderButton m_targetButton;
    private List<CKSliderButton> m_SliderButtons = new List<CKSliderButton>();
    public CSliderEventInfo m_currSliderEventInfo = new CSliderEventInfo();

    private List<CSliderEventInfo> Points = new List<CSliderEventInfo>();
    private int m_Index;
    /// <summary>
    /// Bounds of the current segment: the lower one is the previous segment's end, or 0 for the
    /// first segment.
    /// </summary>
    private float m_MaxValue;
    private float m_MinValue;
    private float m_AnimationPercent;
    
    public Action<float> OnDragCallback;
    public Action OnPointerDownCallback;
    public Action OnPointerUpCallback;

    public Action OnClickButtonCallback;
    public Action OnEndButtonCallback;

    void Start()
    {
        m_Slider.onValueChanged.AddListener((v) => {

            OnSliderValueChanged(v);
        });
    }

    public void SetPointsEvent(List<CSliderEventInfo> points)
    {
        ClearSliderButtons();
        Points = points;

        int total = Points.Count;
		//如果只有一个 就不创建按钮了 默认1 滑完就是结束
		if (total > 1)
        {
			for(int i=0;i< total; i++)
			{
				GameObject item=UIHelper.AddUIChild(m_targetButton.gameObject, m_SliderButtonLayOut);
				CKSliderButton stepButton=item.GetComponent<CKSliderButton>();
				// The index passed back is i, so clicking the button makes segment i current and
				// moves the handle to its start.
				stepButton.InitSliderButton(points[i],i, (index)=>{
					SetMaxValue(index);
				});
				item.gameObject.SetActive(true);
				m_SliderButtons.Add(stepButton);
                stepButton.OnClickButtonCallback = () =>
                {
                    OnClickButtonCallback.Invoke();
                };
			}
        }

		// Start on the first segment; with an empty list SetMaxValue leaves the bounds and the
		// value untouched.
		m_Index = 0;

		SetMaxValue(m_Index);
    }

    public void OnFirstSliderButton()
    {
        if (m_SliderButtons.Count > 0)
        {
            // Simulates a click on the first step button, which also raises its event and
            // OnClickButtonCallback; it does nothing when fewer than two segments built no
            // buttons.
            m_SliderButtons[0].m_btnSliderButton.onClick.Invoke();
        }
    }

    private void ClearSliderButtons()
    {
        int count = m_SliderButtons.Count;
        if (count > 0)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(m_SliderButtons[i].gameObject);
            }
            m_SliderButtons.Clear();
        }
    }
    
    private void OnSliderValueChanged(float value)
    {
        if (Points.Count > 0)
        {
            // Clamp to the current segment and write the result back; a changed value raises
            // onValueChanged once more with the clamped number, which then passes through
            // unchanged.
            value = value > m_MaxValue ? m_MaxValue : value;
            value = value < m_MinValue ? m_MinValue : value;
            m_Slider.value = value;
			// A segment with no positive end event ID never advances by dragging, and the value
			// simply stops at its end.
			if (value >= m_MaxValue && m_currSliderEventInfo.m_EndEventID > 0)
            {
				CKEventManager.instance.NotifyKListener(m_currSliderEventInfo.m_EndEventID);
				
				// CSliderEventInfo does not override Equals, so this is reference equality and
				// finds the current segment object itself.
				int index= Points.FindIndex((item)=>{
					return item.Equals(m_currSliderEventInfo);
				});
				// Example with ends 0.3, 0.7 and 1.0: reaching 0.7 in the second segment makes the
				// bounds 0.7 to 1.0, and reaching 1.0 in the last wraps them back to 0 to 0.3. The
				// slider value itself is not moved here.
				if(index<Points.Count-1)
				{
					m_MinValue = m_MaxValue;
					m_MaxValue = Points[index + 1].m_fMaxValue;
					m_currSliderEventInfo = Points[index + 1];
                    OnEndButtonCallback?.Invoke();
                }
				else
				{
					m_MinValue = 0;
					m_MaxValue = Points[0].m_fMaxValue;
					m_currSliderEventInfo = Points[0];
                    OnEndButtonCallback?.Invoke();
                }
			}

        }
        else if (value >= 1)
        {
			if (Points.Count > 0)
				CKEventManager.instance.NotifyKListener(Points[0].m_EndEventID);
            OnEndButtonCallback?.Invoke();
        }

    }

    /// <summary>
    /// value is a fraction of the current segment: with bounds 0.3 and 0.7, 0.5 sets the slider to
    /// 0.3 + 0.4 × 0.5 = 0.5. Without segments the value is written as it is.
    /// </summary>
    public void SetSliderValue(float value)
    {
        float v =value;
        if (Points.Count > 0)
        {
             v = m_MaxValue - m_MinValue;
            m_Slider.value = m_MinValue + v * (value);
        }
        else
        {
            m_Slider.value = v;
        }
        
        // Assigning m_Slider.value runs OnSliderValueChanged immediately when the value changes,
        // so by this check the current segment may already have moved on.
        if (Points.Count>0 && value >= 1 && m_currSliderEventInfo.m_EndEventID>0)
        {
             OnEndButtonCallback?.Invoke();
        }
    }

	public float GetSliderValue()
	{
		return m_Slider.value;
	}

    /// <summary>
    /// Makes segment index current: its end becomes the upper bound, the previous segment's end (or
    /// 0) becomes the lower bound, and the handle jumps to the lower bound.
    /// </summary>
    private void SetMaxValue(int index)
    {
        if (Points.Count > 0)
        {
            m_Index = index;
            m_currSliderEventInfo  = Points[m_Index];
            if (m_Index < Points.Count)
            {
                m_MaxValue = Points[m_Index].m_fMaxValue;
            }
            if (index == 0)
            {
                m_MinValue = 0;
            }
            else
            {
                m_MinValue = Points[m_Index - 1].m_fMaxValue;
            }
			m_Slider.value = m_MinValue;
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (m_Slider == null)
            return;
        //滑动条百分比时间刻度和实际滑动条不匹配
        if (m_MaxValue == m_MinValue)
        {
            // Equal bounds would divide by zero, so the raw slider value is sent instead.
            m_AnimationPercent = m_Slider.value;
        }
        else
        {
            // Progress within the segment; the two factors of 100 cancel, so value 0.5 with bounds
            // 0.3 and 0.7 gives 0.2 / 0.4 = 0.5.
            m_AnimationPercent = (m_Slider.value - m_MinValue) * 100f / ((m_MaxValue - m_MinValue) * 100f);
        }
        OnDragCallback?.Invoke(m_AnimationPercent);
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_Slider==null)
            return;
        OnPointerDownCallback?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_Slider == null)
            return;
        OnPointerUpCallback?.Invoke();
    }
}
