/*
 * Base for choice-question panels. ClickOption, registered with CKEventManager, records the chosen
 * option id. The send button compares that id with answerId_, shows the option's explanation
 * through optionButtonList_, and reports the result for the first entry's id. The button's label
 * is the state: "提交" submits and "重置" clears the selection. The static IsOptionHandle becomes
 * false after a correct answer and true again on reset or InitView.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 知识问答 - 选择
/// </summary>
public class CKnowledgeQASubjectSelect : CKnowledgeQAPanelBase
{
    [SerializeField]
    protected Text questionText;    // 题干
    [SerializeField]
    protected Image questionImage;  // 配图
    [SerializeField]
    protected Button sendButton;    // 提交按钮
    protected Text sendButtonText;

    /// <summary>
    /// -1 means no answer or selection.
    /// </summary>
    protected int answerId_ = -1;
    protected int currentSelectId_ = -1;

    protected bool hasSelect_;
    protected bool isAnswerCorrect_;

    protected CKonwledgeOptionButtonList optionButtonList_;

    /// <summary>
    /// Static, so the value is shared by every instance of this panel type.
    /// </summary>
    public static bool IsOptionHandle { get; protected set; }

    protected override void Start()
    {
        base.Start();
        // Registered in Start and removed in OnDestroy.
        CKEventManager.instance.AddKEvent(ClickOption);
    }

    protected override void InitView()
    {
        base.InitView();
        sendButtonText = sendButton.transform.GetComponentInChildren<Text>();
        sendButtonText.text = "提交";
        sendButton.onClick.AddListener(SendAnserClick);
        hasSelect_ = false;
        isAnswerCorrect_ = false;
        answerId_ = -1;
        currentSelectId_ = -1;
        IsOptionHandle = true;
    }

    protected virtual void ClickOption(int id_)
    {
        currentSelectId_ = id_;
        hasSelect_ = true;
    }



    // 用于判断点击选项做出反应
    protected void SendAnserClick()
    {
        if (sendButtonText.text == "提交")
        {
            SendAnswer();
        }
        else
        {
            ResetAllDefault();
        }
    }


    // 只能点击了选项，并点击了提交，才允许继续下面的处理
    protected virtual void SendAnswer()
    {
        // Submitting without a selection does nothing.
        if (!hasSelect_)
        {
            return;
        }
        // A wrong choice keeps the label "提交", so another option can be tried. A correct one
        // switches to "重置" and clears IsOptionHandle.
        if (answerId_ == currentSelectId_)
        {
            isAnswerCorrect_ = true;
            sendButtonText.text = "重置";
            IsOptionHandle = false;
        }
        else
        {
            isAnswerCorrect_ = false;
            sendButtonText.text = "提交";
        }
        // The explanation index is the selected id minus 1, never below 0. For example, 3 gives 2,
        // and 0 or -1 gives 0.
        ShowExplainInfoById(Mathf.Max(currentSelectId_ - 1, 0), isAnswerCorrect_);

        // 上报答题
        JsonData data = null;
        // The reported id comes from the first entry of "data", or of "selectsubjectlist".
        if (((IDictionary)jsonData).Contains("data"))
        {
            data = jsonData["data"][0];
        }
        else
        {
            data = jsonData["selectsubjectlist"][0];
        }
        Singleton<PostMgr>.GetInst().AnswerSubjects((string)data["id"], isAnswerCorrect_, null);
    }

    //各个状态重置到未选择状态
    protected virtual void ResetAllDefault()
    {
        currentSelectId_ = -1;
        hasSelect_ = false;
        isAnswerCorrect_ = false;
        optionButtonList_.ResetDefault();
        sendButtonText.text = "提交";
        IsOptionHandle = true;
    }

    // 显示各自的解析信息
    protected void ShowExplainInfoById(int id_, bool isTrue_)
    {
        optionButtonList_.ShowExplainInfo(id_, isTrue_);
    }



    protected void ResolveResult(JsonData data)
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the reference to the option list.
        optionButtonList_ = null;
        CKEventManager.instance.RemoveKEvent(ClickOption);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (jsonData != null && sendButton != null)
        {
            ResetAllDefault();
        }
    }

    
}
