/*
 * A text answer option: it shows optionText, reports its option ID through CKEventManager on
 * click, and marks itself with butnClickImg.
 */
using UnityEngine;
using UnityEngine.UI;


public class CKonwledgeOptionButtonText : CKonwledgeOptionButtonBase
{
    public Image butnClickImg;
    public Text optionText;

    public override void InitButton(CKnowledgeOptionButtonInfo info)
    {
        base.InitButton(info);
        //选项特殊创建
      
        if (optionText != null)
        {
            optionText.text = info.optionText;
        }
        if (button != null)
        {
            // Each InitButton call adds another listener. The mark appears only when
            // IsOptionHandle lets the click through, and ResetDefault and ClickShowHide hide it
            // again.
            button.onClick.AddListener(() =>
            {
                if (CKnowledgeQASubjectSelect.IsOptionHandle)
                {
                    CKEventManager.instance.NotifyKListener(info_.m_optionID);
                    if (butnClickImg != null)
                    {
                        butnClickImg.enabled = true;
                    }
                }
            });
        }

        if (butnClickImg != null)
        {
            // New options start unmarked.
            butnClickImg.enabled = false;
            
        }
    }

    public override void ResetDefault()
    {
        base.ResetDefault();
        if (butnClickImg != null)
        {
            butnClickImg.enabled = false;
        }
    }

    public override void ClickShowHide()
    {
        base.ClickShowHide();
        if (butnClickImg != null)
        {
            butnClickImg.enabled = false;
        }
    }
}
