using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 知识问答 - 选择题的选项：the select page that builds its question's options. Options are
/// numbered from 1 in list order (the base shows the explanation of option id - 1) and named
/// "Option1", "Option2", ...; "answer" is the right option's number.
/// </summary>
public class CKnowledgeQASubjectSelectOptions : CKnowledgeQASubjectSelect
{
    [SerializeField]
    private CKonwledgeOptionButtonList optionList;  // 选项列表

    protected override void InitView()
    {
        base.InitView();
        JsonData question = ((IDictionary)jsonData).Contains("data") ? jsonData["data"][0] : jsonData["selectsubjectlist"][0];
        questionText.text = (string)question["content"];
        string img = (string)question["img"];
        questionImage.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(img))
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(img, (isSuccess, msg, sprite) =>
            {
                if (isSuccess)
                {
                    questionImage.sprite = sprite;
                    questionImage.gameObject.SetActive(true);
                }
            });
        }

        CKonwledgeOptionButtonListInfo listInfo = new CKonwledgeOptionButtonListInfo();
        JsonData options = question["options"];
        for (int i = 0; i < options.Count; i++)
        {
            CKnowledgeOptionButtonInfo info = new CKnowledgeOptionButtonInfo();
            info.m_optionID = i + 1;
            info.optionText = (string)options[i]["content"];
            info.m_strImageURL = (string)options[i]["img"];
            info.m_strExplainCorrectText = (string)options[i]["correct"];
            info.m_strExplainErrorText = (string)options[i]["error"];
            listInfo.m_OptionButtonInfos.Add(info);
        }
        optionList.InitOptionButtonList(listInfo);
        for (int i = 0; i < optionList.transform.childCount; i++)
        {
            optionList.transform.GetChild(i).name = "Option" + (i + 1);
        }
        optionButtonList_ = optionList;
        answerId_ = int.Parse((string)question["answer"]);
    }

    /// <summary>
    /// Clicking an option clears the marks of the others.
    /// </summary>
    protected override void ClickOption(int id_)
    {
        base.ClickOption(id_);
        optionButtonList_.ClickShowHideOther(id_ - 1);
    }
}
