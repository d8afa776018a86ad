/*
 * Drives a seven-step chemistry lesson. Start requests the lesson JSON for the current chapter,
 * ResolverJsonData unpacks it, and ResolverSpecialChemistryPanel builds the panel data, calling
 * Init only when every section has entries. Init sets up each panel, starts at e引导 and turns off
 * the directional lights, which the quit button turns back on before leaving. The previous and
 * next buttons move m_currentStep, and OnActivePanel shows that step's panel and hides its
 * neighbours.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CKSpecialChemistryManager : MonoBehaviour
{
    private CKnowledgeQAPanelCartoonByChemistry cartoonPanel;
    private CKSpecialChemistryPanel introducePanel;
    public CKSpecialChemistryInteractivePanel interactivePanel_first;
    public CKSpecialChemistryInteractivePanel interactivePanel_second;
    private CkSpecialChemistryQAPanel QAPanel;
    private CKSpecialChemistryDiscussPanel discussPanel;
    private CKSPecialChemistrySummaryPanel summayPanel;

    public Button m_btnQuit;

    public Button m_PreBtn;
    public Button m_NextBtn;

    private eSpecialChemistryStep m_currentStep;
    public enum eSpecialChemistryStep
    {
        e引导 = 0,
        e介绍 = 1,
        e实验1 = 2,
        e实验2 = 3,
        e题目 = 4,
        e讨论 = 5,
        e总结 = 6,
    }

    /// <summary>
    /// Filled by Init and null until then, which is why the quit handler checks it before restoring
    /// lights.
    /// </summary>
    private Light[] m_lights;

    private void Awake()
    {
        cartoonPanel = GetComponentInChildren<CKnowledgeQAPanelCartoonByChemistry>();
        introducePanel = GetComponentInChildren<CKSpecialChemistryPanel>();
        summayPanel = GetComponentInChildren<CKSPecialChemistrySummaryPanel>();
        discussPanel = GetComponentInChildren<CKSpecialChemistryDiscussPanel>();
        QAPanel = GetComponentInChildren<CkSpecialChemistryQAPanel>();
        
        // Turns the directional lights back on before quitting; if Init never ran, there is
        // nothing to restore.
        m_btnQuit.onClick.AddListener(() => 
        {
            if (m_lights != null)
            {
                for (int i = 0; i < m_lights.Length; i++)
                {
                    Debug.LogError(m_lights[i].name + m_lights[i].type.ToString());
                    if (m_lights[i].type == LightType.Directional)
                    {
                        m_lights[i].gameObject.SetActive(true);
                    }
                }
            }
            Utils.Quit();
        });

        m_PreBtn.onClick.AddListener(() => 
        {
            // The previous button is hidden on the first and last steps, so this decrement only
            // runs from steps 1 to 5 and never goes below e引导.
            m_currentStep--;
            OnActivePanel(true, m_currentStep);
        });

        m_NextBtn.onClick.AddListener(() =>
        {
            m_currentStep++;
            // Next wraps around: from e总结 (6) the increment gives 7, which resets to e引导 (0) and
            // restarts the lesson.
            if ((int)m_currentStep > 6)
                m_currentStep = eSpecialChemistryStep.e引导;
            OnActivePanel(true, m_currentStep);
        });
    }

    void Start()
    {
        // The panels are set up in the ResolverJsonData callback, not here.
        GetJsonData();
    }

    public void Init(JsonData cartoonJson, List<CKSpecialChemistryInfo> infos, string summayPath, CKSpecialChemistryDiscussInfo discussInfo)
    {
        // Every panel is set up before the guide step is shown, so later step changes only have to
        // toggle visibility.
        cartoonPanel.SetPanelInfo(cartoonJson);
        cartoonPanel.Init();
        introducePanel.Init(infos);
        interactivePanel_first.Init();
        interactivePanel_second.Init();
        QAPanel.Init();
        discussPanel.Init(discussInfo);
        summayPanel.Init(summayPath);
        m_currentStep = eSpecialChemistryStep.e引导;
        OnActivePanel(true, m_currentStep);
        // Directional lights are found once and switched off for the lesson; the quit handler uses
        // the same array to turn them back on.
        m_lights = FindObjectsOfType(typeof(Light)) as Light[];
        for (int i = 0; i < m_lights.Length; i++)
        {
            Debug.LogError(m_lights[i].name + m_lights[i].type.ToString());
            if (m_lights[i].type == LightType.Directional)
            {
                m_lights[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each case hides the panels for the steps just before and after, then shows the panel for
    /// step. This is enough because the buttons move one step at a time. e引导 and e总结 also hide each
    /// other, which covers the wrap from last to first. Only these two steps hide the previous
    /// button and relabel the next button.
    /// </summary>
    public void OnActivePanel(bool isActive, eSpecialChemistryStep step)
    {
        // Both buttons and the next label are reset before the switch, so the first and last steps
        // can override them.
        m_PreBtn.gameObject.SetActive(true);
        m_NextBtn.gameObject.SetActive(true);
        m_NextBtn.GetComponentInChildren<Text>().text = "下一步";
        switch (step)
        {
            case eSpecialChemistryStep.e引导:
                summayPanel.OnActive(false);
                introducePanel.OnActive(false);
                cartoonPanel.OnActive(isActive);

                m_PreBtn.gameObject.SetActive(false);
                m_NextBtn.GetComponentInChildren<Text>().text = "学一学";
                break;
            case eSpecialChemistryStep.e介绍:
                cartoonPanel.OnActive(false);
                interactivePanel_first.OnActive(false);
                introducePanel.OnActive(isActive);
                break;
            case eSpecialChemistryStep.e实验1:
                introducePanel.OnActive(false);
                interactivePanel_second.OnActive(false);
                interactivePanel_first.OnActive(isActive);
                break;
            case eSpecialChemistryStep.e实验2:
                interactivePanel_first.OnActive(false);
                QAPanel.OnActive(false);
                interactivePanel_second.OnActive(isActive);
                break;
            case eSpecialChemistryStep.e题目:
                interactivePanel_second.OnActive(false);
                discussPanel.OnActive(false);
                QAPanel.OnActive(isActive);
                break;
            case eSpecialChemistryStep.e讨论:
                QAPanel.OnActive(false);
                summayPanel.OnActive(false);
                discussPanel.OnActive(isActive);
                break;
            case eSpecialChemistryStep.e总结:
                discussPanel.OnActive(false);
                cartoonPanel.OnActive(false);
                summayPanel.OnActive(isActive);

                m_PreBtn.gameObject.SetActive(false);
                m_NextBtn.GetComponentInChildren<Text>().text = "重新开始";
                break;

        }
    }

    #region Json读取

    /// <summary>
    /// 通过章节ID读取总结的json
    /// </summary>
    void GetJsonData()
    {
        Singleton<PostMgr>.GetInst().GetJsonData(CUserInfoManager.instance.m_CurrKID, ResolverJsonData);
    }
    void ResolverJsonData(JsonData json)
    {
        int itemCount = int.Parse(json["code"].ToString());
        // data.U3DJson holds JSON as a string, so it is parsed a second time and its Base object
        // is read. If any of the four sections is missing, nothing is set up and the callback is
        // never invoked.
        string us = json["data"]["U3DJson"].ObjToString();
        JsonData us3d = JsonMapper.ToObject(us)["Base"];
        if (us3d.Contains("chemistry_guide_panel") && us3d.Contains("chemistry_experiment_panel") && us3d.Contains("chemistry_summary_panel") && us3d.Contains("chemistry_discuss_panel"))
        {
            ResolverSpecialChemistryPanel(us3d["chemistry_guide_panel"], us3d["chemistry_experiment_panel"], us3d["chemistry_summary_panel"], us3d["chemistry_discuss_panel"], () =>
            {
                
            });
        }
    }

    /// <summary>
    /// 读取化学实验的json数据
    /// </summary>
    void ResolverSpecialChemistryPanel(JsonData guideJson, JsonData stepJson, JsonData summaryJson, JsonData discussJson, Action callback = null)
    {
        int guideNum = guideJson.Count;
        if (guideNum > 0)
        {
            // Only the first guide entry is used. Because the checks are nested, Init runs only
            // when the guide, step, summary and discuss arrays are all non-empty, but the callback
            // runs either way.
            JsonData gJson = guideJson[0];
            // The knowledge targets are reset and the dissect and CHEMIST_EVENT_OBLIE (true)
            // events are raised even if a later array turns out to be empty.
            CKnowledgeManager.instance.ResetAllKnowledgeTargrts();
            CKEventManager.instance.NotifyKListener(KEvent.dissect);
            EventMgr.GetInst().EventTrigger<bool>(TriggerEvent.CHEMIST_EVENT_OBLIE, true);

            int num = stepJson.Count;
            if (num > 0)
            {
                List<CKSpecialChemistryInfo> infos = new List<CKSpecialChemistryInfo>();
                for (int i = 0; i < num; i++)
                {
                    CKSpecialChemistryInfo info = new CKSpecialChemistryInfo();
                    JsonData cartoon = stepJson[i];
                    info.m_panelId = cartoon.TryParse("id");
                    // button_id must be an integer string; int.Parse throws on anything else,
                    // which stops the parse before Init.
                    info.m_btnType = (eSpecialCheBtnType)int.Parse(cartoon.TryParse("button_id"));
                    info.m_btnName = cartoon.TryParse("button_name");
                    info.m_content = cartoon.TryParse("content");
                    infos.Add(info);
                }

                int sNum = summaryJson.Count;
                if (sNum > 0)
                {
                    JsonData sJson = summaryJson[0];
                    // Only the first summary entry is used; its img_url is passed on to the
                    // summary panel's Init.
                    string sPanelUrl = sJson.TryParse("img_url");

                    int dNum = discussJson.Count;
                    if (dNum > 0)
                    {
                        CKSpecialChemistryDiscussInfo disInfo = new CKSpecialChemistryDiscussInfo();
                        for (int i = 0; i < dNum; i++)
                        {
                            JsonData dJson = discussJson[i];
                            // An entry is filed as a question only when is_qeustion is exactly
                            // "1"; any other value files it as an answer.
                            bool isQuestion = dJson.TryParse("is_qeustion").CompareTo("1") == 0;
                            string info = dJson.TryParse("content");
                            if (isQuestion)
                            {
                                disInfo.m_question.Add(info);
                            }
                            else
                            {
                                disInfo.m_answer.Add(info);
                            }
                        }
                        Init(gJson, infos, sPanelUrl, disInfo);
                    }
                       
                }
            }
        }

        if (callback != null)
            callback();
    }

    #endregion

    private void OnDestroy()
    {
        cartoonPanel = null;
        introducePanel = null;
        interactivePanel_first = null;
        interactivePanel_second = null;
        QAPanel = null;
        discussPanel = null;
        summayPanel = null;
    }
}
