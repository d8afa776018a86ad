/*
 * Shows today's date and weekday, asks the server for the sign-in day count, and marks that many
 * day cells in a seven-day cycle before scaling the widget in. The return button raises event 105
 * and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using LitJson;

public class SignInPanel : BasePanel
{
    public GameObject widget;
    public Button returnBtn;
    public Text dateText;
    public Text weekText;

    //总Item数量
    protected List<SignInItem> allSignItems_ = new List<SignInItem>();

    public static readonly int roundDay = 7;

    protected override void Awake()
    {
        base.Awake();
        // Day cells are taken from the children in hierarchy order, so the first cell found is day
        // 1.
        SignInItem[] items = GetComponentsInChildren<SignInItem>();
        allSignItems_.AddRange(items);
        returnBtn.onClick.AddListener(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger(105);
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("SignInPanel", UILAYER.MID);
        });

        widget.transform.localScale = Vector3.zero;
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        widget.transform.localScale = Vector3.zero;
        if (dateText != null)
        {
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;
            dateText.text = string.Format("{0}年{1}月{2}日", year, month, day);
        }
        if (weekText != null)
        {
            weekText.text = TimeHelper.GetWeek();
        }

        Singleton<PostMgr>.GetInst().GetSignDay(ResolverSignIn);
    }

    private void ResolverSignIn(JsonData json)
    {
        int result = int.Parse(json.TryParse("code"));
        // Code -1 pops the widget in without updating any cells.
        if (result == -1)
        {
            //未签到 显示界面, 添加动画
            widget.transform.localScale = Vector3.zero;
            widget.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
            return;
        }
        // The count wraps in a seven-day cycle, with a full cycle shown as seven. Example: 9 gives
        // 2, so the first two cells are active; 14 gives 0, which becomes 7, so all seven are
        // active.
        int day = int.Parse(json.TryParse("data")) % roundDay;
        if (day == 0) day = roundDay;
        for(int i = 0; i < allSignItems_.Count; i++)
        {
            if (i < day)
            {
                allSignItems_[i].Init(i + 1, true);
            }
            else
            {
                allSignItems_[i].Init(i + 1, false);
            }
        }
        widget.transform.localScale = Vector3.zero;
        widget.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }
}
