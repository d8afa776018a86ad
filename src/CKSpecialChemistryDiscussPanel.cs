/*
 * Timed question-and-answer display driven by a small stage machine in Update. Init stores the
 * data and hides the panel; OnActive(true) shows the first question and resets the clock, index
 * and stage. Each question shows for 2 seconds, then the answer at the same index is added for 2
 * seconds, both are cleared for 1 second, and the next question follows. After the last one the
 * stage reaches eFinish and FinishDiscuss restarts the sequence from the first question.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于随时开始讨论的面板
/// </summary>
public class CKSpecialChemistryDiscussPanel : MonoBehaviour
{
    /// <summary>
    /// 问题Go
    /// </summary>
    [SerializeField]
    private GameObject m_QuestionGo;
    /// <summary>
    /// 生成回答的Go
    /// </summary>
    [SerializeField]
    private GameObject m_AnswerGo;

    [SerializeField]
    private Text m_QuestionText;
    [SerializeField]
    private Text m_AnserText;

    [SerializeField]
    private Animation m_AnswerAnimation;

    /// <summary>
    /// Stage durations in seconds: question alone, question with answer, and the empty gap. For
    /// example question 0 appears at 0 s, its answer at 2 s, both clear at 4 s and question 1
    /// appears at 5 s.
    /// </summary>
    private float m_QuestionDeltaTime = 2;
    private float m_AnswerDeltaTime = 2;
    private float m_NextrDeltaTime = 1;

    /// <summary>
    /// 临时存储的数据
    /// </summary>
    private CKSpecialChemistryDiscussInfo m_info;
    /// <summary>
    /// 当前时间
    /// </summary>
    private float m_CurrentDeltaTime = 0;
    private int m_currentIndex = 0;
    /// <summary>
    /// 阶段
    /// </summary>
    private eSCDiscussStage m_Stage;

    private bool hasInit = false;
    void Start()
    {

    }

    public void Init(CKSpecialChemistryDiscussInfo info)
    {
        hasInit = true;
        m_info = info;
        this.gameObject.SetActive(false);
    }

    public void OnActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
        if (isActive)
        {
            if (m_QuestionText != null)
            {
                m_QuestionText.text = m_info.m_question[0];
                m_AnserText.text = "";

                m_QuestionGo.SetActive(true);
                m_AnswerGo.SetActive(true);

                m_AnswerAnimation.Play();
            }
            m_Stage = eSCDiscussStage.eQuestion;
            m_CurrentDeltaTime = 0;
            m_currentIndex = 0;
        }

    }

    void Update()
    {
        // Until Init has stored m_info the stages are skipped, since each stage reads it.
        if (!hasInit)
            return;
        if (m_Stage == eSCDiscussStage.eFinish)
            return;
        if (m_Stage == eSCDiscussStage.eQuestion)
        {
            m_CurrentDeltaTime += Time.deltaTime;
            if (m_CurrentDeltaTime >= m_QuestionDeltaTime)
            {
                m_CurrentDeltaTime = 0;
                m_Stage = eSCDiscussStage.eAnswer;
                // Answers are looked up by the question index, so m_answer needs an entry for
                // every question.
                m_AnserText.text = m_info.m_answer[m_currentIndex];
            }
        }else if(m_Stage == eSCDiscussStage.eAnswer)
        {
            m_CurrentDeltaTime += Time.deltaTime;
            if (m_CurrentDeltaTime >= m_AnswerDeltaTime)
            {
                m_CurrentDeltaTime = 0;
                m_Stage = eSCDiscussStage.eNext;
                m_QuestionText.text = "";
                m_AnserText.text = "";
            }
        }else if(m_Stage == eSCDiscussStage.eNext)
        {
            m_CurrentDeltaTime += Time.deltaTime;
            if (m_CurrentDeltaTime >= m_NextrDeltaTime)
            {
                m_CurrentDeltaTime = 0;
                m_currentIndex++;
                if (m_currentIndex < m_info.m_question.Count)
                {
                    m_Stage = eSCDiscussStage.eQuestion;
                    m_QuestionText.text = m_info.m_question[m_currentIndex];
                }
                else
                {
                    m_Stage = eSCDiscussStage.eFinish;
                    FinishDiscuss();
                }
            }
        }
    }

    private void FinishDiscuss()
    {
        OnActive(true);
    }

    void OnDestroy()
    {
        m_info = null;
    }
}
