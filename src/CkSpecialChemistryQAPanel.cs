/*
 * Runs a drag-and-drop quiz. The question item asks questions in shuffled order and the answer
 * items are dropped onto it; each drop calls AnswerAction, which shows a right or wrong tip that
 * Update hides after m_ShowTime seconds. After the last question, OnFinish shows the finish tip
 * and sets the static HasFinish flag. That flag stops the timer, the tips and answer checks until
 * OnActive(true) clears it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CkSpecialChemistryQAPanel : MonoBehaviour {
    /// <summary>
    /// Static, so every panel instance shares it, and CkSpecialChemistryQuestionItem reads it
    /// directly.
    /// </summary>
    public static bool HasFinish = false;

    // 解析信息提示
    private float m_ShowTime = 1.5f;
    [SerializeField]
    private GameObject m_AnswerTip;
    [SerializeField]
    private Color m_CorrectColor;
    [SerializeField]
    private Color m_ErrorColor;

    // 完成提示
    [SerializeField]
    private GameObject m_FinishTip;

    [SerializeField]
    private string[] m_QuestionList;
    [SerializeField]
    private string[] m_AnswerList;


    private CkSpecialChemistryQuestionItem m_QuestionItem;
    private CkSPecialChemistryAnswerItem[] m_AnswerItems;
    private Text m_AnswerTipText;

    private bool isShowAnswerTip = false;
    private float m_currentTime;

    void Awake()
    {
        m_QuestionItem = GetComponentInChildren<CkSpecialChemistryQuestionItem>();
        m_AnswerItems = GetComponentsInChildren<CkSPecialChemistryAnswerItem>();
        m_AnswerTipText = m_AnswerTip.GetComponentInChildren<Text>();
    }

    void Start () 
	{
	}

	void Update ()
	{
        // Once the quiz is finished nothing below runs, so the tip timer and both keys stay
        // inactive until OnActive(true) is called from elsewhere.
        if (HasFinish)
        {
            return;
        }

        if (isShowAnswerTip)
        {
            m_currentTime += Time.deltaTime;
            // With m_ShowTime at 1.5, the tip hides on the first frame at or past 1.5 s after the
            // last answer; each new answer restarts the count.
            if (m_currentTime >= m_ShowTime)
            {
                m_AnswerTip.SetActive(false);
                m_currentTime = 0f;
                isShowAnswerTip = false;
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            OnFinish();
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            OnActive(true);
        }
	    
	}

    public void Init()
    {
        m_QuestionItem.Init(m_QuestionList);
        for (int i = 0; i < m_AnswerItems.Length; i++)
        {
            // m_AnswerList needs at least as many entries as there are answer items; item i gets
            // index i and the i-th string.
            m_AnswerItems[i].Init(i, m_AnswerList[i]);
        }

        gameObject.SetActive(false);
    }

    public void OnActive(bool isActive)
    {
        gameObject.SetActive(isActive);
        if (isActive)
        {
            // Clearing the shared flag first lets the question item accept answers again.
            HasFinish = false;
            isShowAnswerTip = false;
            m_FinishTip.SetActive(false);
            m_AnswerTip.SetActive(false);
            m_QuestionItem.OnActive(isActive);
            for (int i = 0; i < m_AnswerItems.Length; i++)
            {
                m_AnswerItems[i].OnActive(isActive);
            }
        }
    }


    public void OnFinish()
    {
        // 显示完成界面
        m_FinishTip.SetActive(true);
        m_AnswerTip.SetActive(false);
        m_currentTime = 0f;
        isShowAnswerTip = false;

        HasFinish = true;

    }

    /// <summary>
    /// 回答信息提示
    /// </summary>
    /// <param name="isCorrect"></param>
    public void AnswerAction(bool isCorrect)
    {
        // After the quiz is finished, answers show no tip, so the finish tip stays alone on
        // screen.
        if (HasFinish)
            return;

        m_AnswerTip.SetActive(true);
        m_currentTime = 0f;
        isShowAnswerTip = true;

        m_AnswerTipText.text = isCorrect ? "答对了!" : "答错了!";
        m_AnswerTipText.color = isCorrect ? m_CorrectColor : m_ErrorColor;
    }
}
