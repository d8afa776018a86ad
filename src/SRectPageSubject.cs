/*
 * Lays out subject buttons in pages of six. InitSubject splits the subjects into pages, creates
 * one SubjectPanelItem per page under content, and collects every created subject item through
 * AddSubjectItem in page order. SelectDefault, UpdateBook and ResetDefualt then act on that flat
 * item list, matching items by subject id against CUserInfoManager.instance.m_CurrSubjectID or
 * against a given id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SRectPageSubject : SRectPage
{
    public static readonly int SubjectPanelCount = 6;
    //科目页容器
    public GameObject m_SubjectPanelPrefab;
    //每个科目
    [SerializeField]
    protected GameObject m_HomePageSubjectItemPrefab;

    //添加所有panel
    private List<SubjectPanelItem> subjectsPanelItemList = new List<SubjectPanelItem>();
    //添加每个科目
    private List<HomePageSubjectItem> subjectsItemList = new List<HomePageSubjectItem>();
    
    private bool hasInit = false;

    public bool HasInit()
    {
        return hasInit;
    }
    private void Awake()
    {
        m_SubjectPanelPrefab.SetActive(false);
        m_HomePageSubjectItemPrefab.gameObject.SetActive(false);
    }
    public void InitSubject(CSubjectInfo[] infos)
    {
        // Built once per instance; later calls return without any change.
        if (hasInit)
        {
            return;
        }

        hasInit = true;
        List<CSubjectInfo> subjects = new List<CSubjectInfo>();
        subjects.AddRange(infos);

        //获得总页数
        int nPage = Mathf.CeilToInt((float)subjects.Count / SubjectPanelCount);
        // Example: 8 subjects give 2 pages, the first filled with exactly six and the last with
        // the remaining two. 6 subjects give one page, filled by the else branch. 0 subjects give
        // no pages, but Init still runs.
        List<List<CSubjectInfo>> subjectPanels = new List<List<CSubjectInfo>>(nPage);
        for (int i = 0; i < nPage; i++)
        {
            //添加分页
            List<CSubjectInfo> subjectInfos = new List<CSubjectInfo>();
            subjectPanels.Add(subjectInfos);
        }
        //初始化每页数据
        for (int page = 0; page < nPage; page++)
        {
            if (nPage > 1 && page < nPage - 1)
            {
                for (int j = 0; j < SubjectPanelCount; j++)
                {
                    subjectPanels[page].Add(subjects[0]);
                    subjects.RemoveAt(0);
                }
            }
            else
            {
                while (subjects.Count > 0)
                {
                    //添加到末尾
                    subjectPanels[page].Add(subjects[0]);
                    subjects.RemoveAt(0);
                }
            }
        }
        //构造 DisplayPanel    
        for (int j = 0; j < nPage; j++)
        {
            SubjectPanelItem panelItem = UIHelper.AddUIChild(m_SubjectPanelPrefab, content.gameObject).GetComponent<SubjectPanelItem>();
            if (panelItem != null)
            {
                panelItem.Init(subjectPanels[j], m_HomePageSubjectItemPrefab, AddSubjectItem);
                subjectsPanelItemList.Add(panelItem);
            }
        }

        Init();
    }

    private void AddSubjectItem(List<HomePageSubjectItem> subjectItemList)
    {
        subjectsItemList.AddRange(subjectItemList);
    }

    /// <summary>
    /// Only the first item with the current subject id is selected; if none matches, nothing is
    /// selected.
    /// </summary>
    public void SelectDefault()
    {
        for (int i = 0; i < subjectsItemList.Count; i++)
        {
            if (subjectsItemList[i].GetSubjectId() == CUserInfoManager.instance.m_CurrSubjectID)
            {
                subjectsItemList[i].SelectDefault();
                return;
            }
        }
    } 

    //科目选择按钮的更新，通过subjectId比较 切换框架
    public void UpdateBook(int subjectId)
    {
        // Every item except those with subjectId is reset, and the matching item keeps its state.
        for (int i = subjectsItemList.Count, j = 0; j < i; j++)
        {
            if (subjectsItemList[j].GetSubjectId() != subjectId)
            {
                subjectsItemList[j].ResetDefualt();
            }
        }
    }

    /// <summary>
    /// Clears the selection state of all items, then resets the pager itself.
    /// </summary>
    public void ResetDefualt()
    {
        for (int i = subjectsItemList.Count, j = 0; j < i; j++)
        {
            subjectsItemList[j].ResetDefualt();
        }

        OnReset();
    }
}
