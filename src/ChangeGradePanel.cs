/*
 * Lets the user pick a school grade from groups built out of a server grade list, then saves the
 * choice on confirm. The first OnEnter fetches the grades, and ResolverGrade sorts them into
 * primary, middle and high school groups plus an all-grades group, spawning one root item per
 * group. Clicks on grade items arrive through the GRADE_CHOOSE event in ChangeGrade, which updates
 * currentGradeInfo and clears the other highlights. SetLayout sizes the scroll content and then
 * pops the widget in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChangeGradePanel : BasePanel
{
    public GameObject widget;
    public Button closeBtn;
    public Button confirmBtn;

    public List<GradeItem> GradeItemList = new List<GradeItem>();
    public GameObject GradeItemRootPrefab;

    public RectTransform GradeItemRootContent;
    public RectTransform GradeItemRootContainer;

    /// <summary>
    /// Holds the selection until confirm: OnEnter seeds its id from the stored grade, and
    /// ChangeGrade overwrites both its id and its name.
    /// </summary>
    private GradeItemInfo currentGradeInfo = new GradeItemInfo();
    private GradeItemRootInfo totalInfo = new GradeItemRootInfo();
    private GradeItemRootInfo primarySchoolInfo = new GradeItemRootInfo();
    private GradeItemRootInfo middelSchoolInfo = new GradeItemRootInfo();
    private GradeItemRootInfo highShcoolInfo = new GradeItemRootInfo();

    protected override void Awake()
    {
        base.Awake();
        // The prefab only serves as a template for CreatGradeRootItem, so it is hidden.
        if (GradeItemRootPrefab != null) GradeItemRootPrefab.SetActive(false);
        if (closeBtn != null) closeBtn.onClick.AddListener(() => { MonoSingleton<UIMgr>.GetInst().BackToLastPanel(); });

        if (confirmBtn != null)
            confirmBtn.onClick.AddListener(() =>
            {
                // The stored grade lives in the initialize info when the user is logged in and in
                // the user info otherwise; confirm and OnEnter both read from the same source.
                var beforeId = CUserInfoManager.instance.m_LoginStatus
                    ? CUserInfoManager.instance.m_InitializeInfo.m_GradeId
                    : CUserInfoManager.instance.m_UserInfo.m_strGradeID;
                // Only a different id is saved and announced; confirming the unchanged grade just
                // closes the panel.
                if (beforeId.CompareTo(currentGradeInfo.m_id.ToString()) != 0)
                {
                    if (CUserInfoManager.instance.m_LoginStatus)
                    {
                        CUserInfoManager.instance.m_InitializeInfo.m_GradeId = currentGradeInfo.m_id;
                        CUserInfoManager.instance.m_InitializeInfo.m_GradeName = currentGradeInfo.m_name;
                        // A logged-in user also sends the new grade to the server, and the reply
                        // only logs a warning when its code is nonzero.
                        PostMgr.GetInst().UpdateInitialize(CUserInfoManager.instance.m_InitializeInfo.m_GradeId,
                            CUserInfoManager.instance.m_InitializeInfo.m_GradeName, ResolverUpdateInitialize);
                    }
                    else
                    {
                        CUserInfoManager.instance.m_UserInfo.m_strGradeID = currentGradeInfo.m_id;
                        CUserInfoManager.instance.m_UserInfo.m_strGradeName = currentGradeInfo.m_name;
                    }

                    Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.GRADE_CHANGE, currentGradeInfo.m_id);
                }

                MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
            });
        widget.transform.localScale = Vector3.zero;
        Singleton<EventMgr>.GetInst().AddEventListener<GradeItemInfo>(GameEvent.GRADE_CHOOSE, ChangeGrade);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        widget.transform.localScale = Vector3.zero;
        currentGradeInfo.m_id = CUserInfoManager.instance.m_LoginStatus
            ? CUserInfoManager.instance.m_InitializeInfo.m_GradeId
            : CUserInfoManager.instance.m_UserInfo.m_strGradeID;
        // An empty item list means the grades were never built, so they are fetched. Otherwise the
        // existing items drop their highlight before the current grade is selected again.
        if (GradeItemList.Count <= 0)
        {
            PostMgr.GetInst().GetGrade(ResolverGrade);
        }
        else
        {
            for (int i = GradeItemList.Count, j = 0; j < i; j++)
                GradeItemList[j].ResetDefualt();

            SetDefaultSelectGrade();
            StartCoroutine(SetLayout());
        }
    }

    #region 请求网络

    //解析学段
    private void ResolverGrade(JsonData json)
    {
        // With a nonzero code the layout still runs, so the widget still scales in, only without
        // any groups.
        if (int.Parse(json["code"].ToString()) != 0)
        {
            Debug.LogError("ResolverGrade Error!");
            StartCoroutine(SetLayout());
            return;
        }

        var count = json["data"].Count;
        var grades = json["data"];
        for (var i = 0; i < count; i++)
        {
            var item = grades[i];
            var info = new GradeItemInfo();
            info.m_name = item["Name"].ToString();
            info.m_id = item["Id"].ToString();
            var parentId = -1;
            // int.TryParse writes 0 to parentId when the field does not parse, so the -1 does not
            // survive a failed parse.
            int.TryParse(item.TryParse("ParentId"), out parentId);
            // ParentId decides the group; values outside the three school types are dropped by
            // SetGradeItemRootInfo.
            SetGradeItemRootInfo((GradeType) parentId, info);
        }

        SetTotalGradeItemRootInfo();

        // Groups are created in this order, so the all-grades group comes first, followed by
        // primary, middle and high school.
        CreatGradeRootItem(totalInfo);
        CreatGradeRootItem(primarySchoolInfo);
        CreatGradeRootItem(middelSchoolInfo);
        CreatGradeRootItem(highShcoolInfo);
        SetDefaultSelectGrade();
        StartCoroutine(SetLayout());
    }

    #endregion

    #region 方法集

    private string GetGradeTypeName(GradeType gradeType)
    {
        switch (gradeType)
        {
            case GradeType.ePrimarySchool:
                return "小学";
            case GradeType.eMiddelSchool:
                return "初中";
            case GradeType.eHighShcool:
                return "高中";
        }

        return "小学";
    }

    //按需求构建
    private void SetTotalGradeItemRootInfo()
    {
        totalInfo.m_name = "全部";

        var info = new GradeItemInfo();
        info.m_name = "显示全部";
        info.m_id = HomePanel.TotalGradeID;

        totalInfo.gradeItemInfoList.Add(info);
    }

    private void SetGradeItemRootInfo(GradeType gradeType, GradeItemInfo info)
    {
        GradeItemRootInfo rootInfo = null;
        switch (gradeType)
        {
            case GradeType.ePrimarySchool:
                rootInfo = primarySchoolInfo;
                break;
            case GradeType.eMiddelSchool:
                rootInfo = middelSchoolInfo;
                break;
            case GradeType.eHighShcool:
                rootInfo = highShcoolInfo;
                break;
        }

        if (rootInfo != null)
        {
            // Each group takes its label from the first grade added to it.
            if (string.IsNullOrEmpty(rootInfo.m_name)) rootInfo.m_name = GetGradeTypeName(gradeType);
            rootInfo.gradeItemInfoList.Add(info);
        }
    }

    private void CreatGradeRootItem(GradeItemRootInfo info)
    {
        if (GradeItemRootPrefab != null)
        {
            // Each group gets its own instance under the container, and that instance's
            // GradeItemRoot receives the group info and this panel.
            var tempItem = UIHelper.AddUIChild(GradeItemRootPrefab, GradeItemRootContainer.gameObject, true);

            if (tempItem != null)
            {
                var gradeItemRoot = tempItem.GetComponent<GradeItemRoot>();
                if (gradeItemRoot != null) gradeItemRoot.Init(info, this);
            }
        }
    }

    private IEnumerator SetLayout()
    {
        // Waiting a frame lets the new children exist before the layout is rebuilt. The container
        // is rebuilt before the content because the content copies the container's height.
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(GradeItemRootContainer);
        LayoutRebuilder.ForceRebuildLayoutImmediate(GradeItemRootContent);

        var temp = GradeItemRootContent.sizeDelta;
        temp.y = GradeItemRootContainer.sizeDelta.y;
        GradeItemRootContent.sizeDelta = temp;
        GradeItemRootContent.anchoredPosition = Vector2.zero;

        widget.transform.localScale = Vector3.zero;
        widget.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }

    private void ChangeGrade(GradeItemInfo gradeInfo)
    {
        currentGradeInfo.m_id = gradeInfo.m_id;
        currentGradeInfo.m_name = gradeInfo.m_name;
        // Every item except the one with the newly chosen id is reset, so only one highlight
        // remains.
        for (int i = GradeItemList.Count, j = 0; j < i; j++)
            if (GradeItemList[j].GetId() != currentGradeInfo.m_id)
                GradeItemList[j].ResetDefualt();
    }

    private void ResolverUpdateInitialize(JsonData json)
    {
        if (int.Parse(json.TryParse("code")) != 0)
        {
            Debug.LogWarning("ResolverUpdateInitialize Grade Error!");
            return;
        }
    }

    private void SetDefaultSelectGrade()
    {
        // Every item whose id matches the current one gets the selection look, so a matching id in
        // two groups highlights both.
        for (int i = GradeItemList.Count, j = 0; j < i; j++)
            if (GradeItemList[j].GetId() == currentGradeInfo.m_id)
                GradeItemList[j].SelectEffect();
    }

    #endregion

    private void OnDestroy()
    {
        // Matches the subscription made in Awake, so the event manager stops calling into a
        // destroyed panel.
        Singleton<EventMgr>.GetInst().RemoveEventListener<GradeItemInfo>(GameEvent.GRADE_CHOOSE, ChangeGrade);
    }
}
