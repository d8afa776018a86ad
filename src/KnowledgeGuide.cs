/*
 * Pages through guide sprites in one image, with previous, next and finish buttons shown according
 * to the current index. Start sets button visibility for the starting index, fires the start
 * callback, then wires the buttons. Each step clamps the index, swaps the sprite and refreshes
 * visibility. Finish destroys the object and then fires the finish callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class KnowledgeGuide : MonoBehaviour
{
    public Button m_btnLastStep;
    public Button m_btnNextStep;
    public Button m_btnFinish;
    public Image m_imgGuide;

    public List<Sprite> GuideList = new List<Sprite>();

    /// <summary>
    /// Starts at 0; the step methods keep it within 0 to Count-1.
    /// </summary>
    private int m_nIndex;

    public System.Action m_OnStartCallback;
    public System.Action m_OnFinishCallback;

    private void Start()
    {
        ChangeIndex(m_nIndex);

        m_OnStartCallback?.Invoke();

        if (m_btnLastStep)
        {
            m_btnLastStep.onClick.AddListener(() => LastStep());
        }
        if (m_btnNextStep)
        {
            m_btnNextStep.onClick.AddListener(() => NextStep());
        }
        if (m_btnFinish)
        {
            m_btnFinish.onClick.AddListener(()=>
            {
                // Unity defers Destroy to the end of the frame, so the callback below still runs.
                Destroy(gameObject);
                m_OnFinishCallback?.Invoke();

            });
        }
    }

    private void LastStep()
    {
        // At the first page the index stays 0 and the same sprite is reassigned.
        if (m_nIndex > 0)
        {
            m_nIndex--;
        }

        m_imgGuide.sprite = GuideList[m_nIndex];
        ChangeIndex(m_nIndex);
    }

    private void NextStep()
    {
        // With three sprites the index stops at 2, where ChangeIndex hides Next and shows Finish.
        if (m_nIndex < GuideList.Count - 1)
        {
            m_nIndex++;
        }
        m_imgGuide.sprite = GuideList[m_nIndex];
        ChangeIndex(m_nIndex);

    }

    private void ChangeIndex(int index)
    {
        if(m_btnLastStep != null)
        {
            m_btnLastStep.gameObject.SetActive(index > 0);
        }
        if(m_btnNextStep != null)
        {
            m_btnNextStep.gameObject.SetActive(index >= 0 && index < GuideList.Count - 1);
        }
        if(m_btnFinish != null)
        {
            m_btnFinish.gameObject.SetActive(index == GuideList.Count - 1);
        }
    }
}
