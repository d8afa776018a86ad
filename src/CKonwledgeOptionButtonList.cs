/*
 * Clones the m_optionButton template under this object to create one question's option buttons
 * from a CKonwledgeOptionButtonListInfo, then drives them by position. allOptionButtons keeps the
 * buttons in info order as long as every clone carries the component. The index passed to
 * ShowExplainInfo and ClickShowHideOther is therefore the option's position in
 * m_OptionButtonInfos, not its m_optionID.
 */
using System.Collections.Generic;
using UnityEngine;


public class CKonwledgeOptionButtonListInfo
{
    public List<CKnowledgeOptionButtonInfo> m_OptionButtonInfos = new List<CKnowledgeOptionButtonInfo>();
}

public class CKonwledgeOptionButtonList : MonoBehaviour
{
    public CKonwledgeOptionButtonBase m_optionButton;
    
    private CKonwledgeOptionButtonListInfo m_optionButtonListInfo = new CKonwledgeOptionButtonListInfo();

    private List<CKonwledgeOptionButtonBase> allOptionButtons=new List<CKonwledgeOptionButtonBase>();
    public void InitOptionButtonList(CKonwledgeOptionButtonListInfo info)
    {
        this.m_optionButtonListInfo = info;
        int total = this.m_optionButtonListInfo.m_OptionButtonInfos.Count;
        if (m_optionButton != null)
        {
            // allOptionButtons is not cleared first, so a second call appends to the earlier set.
            for (int i = 0; i < total; i++)
            {//创建选项
                GameObject optionGo = UIHelper.AddUIChild(m_optionButton.gameObject, this.gameObject);
                CKonwledgeOptionButtonBase temp=optionGo.GetComponent<CKonwledgeOptionButtonBase>();
                if (temp != null)
                {
                    temp.gameObject.SetActive(true);
                    temp.InitButton(this.m_optionButtonListInfo.m_OptionButtonInfos[i]);
                    allOptionButtons.Add(temp);
                }
                //创建完成
            }
        }

    }

    public void ShowExplainInfo(int id_,bool isTure_){
        allOptionButtons[id_].ShowExplainInfo(isTure_);
    }

    /// <summary>
    /// Closes the explanation and highlight of every option except id_, which is left as it is.
    /// </summary>
    public void ClickShowHideOther(int id_){
		for(int i=0;i<allOptionButtons.Count;i++){
			if(i!=id_){
				allOptionButtons[i].ClickShowHide();
			}
		}
	}

    public void ResetDefault()
    {
        for (int j = allOptionButtons.Count, i = 0; i < j; i++)
        {
            allOptionButtons[i].ResetDefault();
        }
    }
}
