/*
 * An image answer option that loads its picture from m_strImageURL, reports its option ID through
 * CKEventManager on click, and can then show a right-or-wrong explanation panel. The list owner
 * calls ShowExplainInfo on the chosen option, ClickShowHide on the others and ResetDefault on all
 * of them. ClickShowHide and ResetDefault both close the panel and reset the child
 * CButtonClickScale, which clears its enlarged size and click lock.
 */
using UnityEngine;
using UnityEngine.UI;


public class CKonwledgeOptionButtonImage : CKonwledgeOptionButtonBase
{
    public GameObject explainRoot;
    public Text explainText;
    public Text resultTip;
    public Image correctImg;
    public Image errorImg;
    public ScrollRect explainScrollRect;

    protected CButtonClickScale buttonClcikScale_;

    protected override void Start()
    {
        base.Start();
        buttonClcikScale_ = GetComponentInChildren<CButtonClickScale>();
    }

    public override void InitButton(CKnowledgeOptionButtonInfo info)
    {
        base.InitButton(info);
        //选项特殊创建
        //load image
        if (!string.IsNullOrEmpty(info.m_strImageURL))
        {
            // The sprite arrives asynchronously and becomes defaultSprite_, which ResetDefault
            // restores; if the load fails, the image is left unchanged.
            Singleton<NetworkMgr>.GetInst().GetSprite(info.m_strImageURL, (isSuccess, msg, sprite) =>
            {
                if (isSuccess)
                {
                    btnImage.sprite = sprite;
                    btnImage.gameObject.SetActive(true);
                    defaultSprite_ = sprite;
                }
            });
        }

        if (explainRoot != null)
        {
            explainRoot.SetActive(false);
        }

        if (button != null)
        {
            // Each InitButton call adds another listener; the click is ignored while
            // CKnowledgeQASubjectSelect.IsOptionHandle is false.
            button.onClick.AddListener(() =>
            {
                if (CKnowledgeQASubjectSelect.IsOptionHandle)
                {
                    CKEventManager.instance.NotifyKListener(info_.m_optionID);
                }
            });
        }
    }

    public override void ShowExplainInfo(bool isTrue)
    {
        base.ShowExplainInfo(isTrue);
        if (explainRoot != null)
        {
            explainRoot.SetActive(true);
        }

        resultTip.text = isTrue ? "恭喜你回答正确！" : "回答错误！";
        correctImg.enabled = isTrue;
        errorImg.enabled = !isTrue;
        if (explainText != null)
        {
            explainText.text = isTrue ? info_.m_strExplainCorrectText : info_.m_strExplainErrorText;
            // Rebuilding the text's layout now gives it its final size in this frame, and the
            // scroll content copies that size next.
            LayoutRebuilder.ForceRebuildLayoutImmediate(explainText.rectTransform);
        }

        if (explainScrollRect != null)
        {
            Vector2 size = explainText.rectTransform.sizeDelta;
            explainScrollRect.content.sizeDelta = size;
            // A zero anchored position scrolls a long explanation back to its start.
            explainScrollRect.content.anchoredPosition = Vector2.zero;
            LayoutRebuilder.ForceRebuildLayoutImmediate(explainScrollRect.content);
        }
    }

    public override void ResetDefault()
    {
        base.ResetDefault();

        if (btnImage != null)
        {
            btnImage.sprite = defaultSprite_;
        }

        if (explainRoot != null)
        {
            explainRoot.SetActive(false);
        }

        if (buttonClcikScale_ != null)
        {
            buttonClcikScale_.ResetDefault();
        }
    }

    public override void ClickShowHide()
    {
        base.ClickShowHide();
        if (explainRoot != null)
        {
            explainRoot.SetActive(false);
        }

        if (buttonClcikScale_ != null)
        {
            buttonClcikScale_.ResetDefault();
        }
    }
}
