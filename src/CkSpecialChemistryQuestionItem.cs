/*
 * Shows questions one at a time, in an order reshuffled on each activation, and checks the answer
 * items dropped onto it. An answer is right when its number equals the original index of the
 * current question. Right answers move to the next question; after the last one, the item hides
 * itself and tells the parent QA panel to finish.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CkSpecialChemistryQuestionItem : MonoBehaviour, IDropHandler
{
    private string[] m_QuestionStrList;
    private Text m_text;

    private int CurrentQueIndex;

    private CkSpecialChemistryQAPanel m_QAPanel;

    private List<int> randomQuestion = new List<int>();

    public GameObject cachedGameObject { get; private set; }

    void Awake()
    {
        cachedGameObject = gameObject;
        m_text = GetComponentInChildren<Text>();
        // The parent CkSpecialChemistryQAPanel receives the answer tips and the finish call.
        m_QAPanel = GetComponentInParent<CkSpecialChemistryQAPanel>();
    }

    void Start()
    {

    }

    /// <summary>
    /// Must run before OnActive(true), which reads the list; with an empty list, OnActive throws on
    /// randomQuestion[0].
    /// </summary>
    public void Init(string[] questionStrs)
    {
        m_QuestionStrList = questionStrs;
    }

    public void OnActive(bool isActive)
    {
        cachedGameObject.SetActive(isActive);

        if (isActive)
        {
            SetRamdonOrder();
            CurrentQueIndex = 0;
            m_text.text =m_QuestionStrList[randomQuestion[CurrentQueIndex]];
        }
    }

    void SetRamdonOrder()
    {
        randomQuestion.Clear();

        List<int> tempSource = new List<int>();
        for (int i = 0; i < m_QuestionStrList.Length; i++)
        {
            tempSource.Add(i);
        }

        while (tempSource.Count > 0)
        {

            // Each pass draws a random remaining index. For example, with three questions, drawing
            // position 1 from [0,1,2] adds 1 and leaves [0,2], until all three indices appear
            // once.
            int index = UnityEngine.Random.Range(0, tempSource.Count);
            randomQuestion.Add(tempSource[index]);
            tempSource.RemoveAt(index);

        }
    }

    public bool CheckAnser(int answer)
    {
        if (CkSpecialChemistryQAPanel.HasFinish)
        {
            return false;
        }

        // Comparing with the original index means answer number i always belongs to question i,
        // whatever the shuffled order.
        if (answer == randomQuestion[CurrentQueIndex])
        {
            UpdateQue();
            return true;
        }

        return false;
    }

    public void UpdateQue()
    {
        CurrentQueIndex++;

        // For example, with three questions, the third correct answer moves the index to 3, which
        // ends the quiz.
        if (CurrentQueIndex >= m_QuestionStrList.Length)
        {
            //恭喜完成
            cachedGameObject.SetActive(false);
            m_QAPanel.OnFinish();
        }
        else
        {
            m_text.text = m_QuestionStrList[randomQuestion[CurrentQueIndex]];
        }
    }


    public void OnDrop(PointerEventData eventData)
    {
        var dragObj = eventData.pointerDrag;
        if (dragObj != null)
        {
            var item = dragObj.GetComponent<CkSPecialChemistryAnswerItem>();
            if (item != null)
            {
                // A correct final answer calls OnFinish inside CheckAnser, so the
                // AnswerAction(true) that follows returns early and the finish tip appears instead
                // of the right-answer tip.
                if (CheckAnser(item.Id))
                {
                    item.AnswerRightAction();
                    m_QAPanel.AnswerAction(true);
                }
                else
                {
                    item.AnswerErrorAction();
                    m_QAPanel.AnswerAction(false);
                }
            }
        }
    }
}
