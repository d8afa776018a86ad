/*
 * Fills a description panel from its JSON data. It sets the title, an optional icon, the body text
 * and a close button that hides the panel. It then rebuilds the scroll content's layout after the
 * frame ends, so the content picks up the new text size.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class CKnowledgeQAPanelDescBase : CKnowledgeQAPanelBase
{
    [SerializeField]
    private Image titleIcon;        // Icon
    [SerializeField]
    private Text titleText;         // 标题
    [SerializeField]
    private Text contentText;       // 描述主体
    [SerializeField]
    private Button btnClose;        // 关闭按钮

    [SerializeField]
    private ScrollRect scrollRect;  // 滚动视图

    protected override void InitView()
    {
        base.InitView();
        
        string title = (string)jsonData["title"];
        titleText.text = title;

        string path = (string)jsonData["icon"];

        // An empty or missing "icon" hides the icon. Otherwise the sprite is loaded from Resources
        // and the image takes the sprite's native size.
        if (!string.IsNullOrEmpty(path))
        {
            titleIcon.sprite = Resources.Load<Sprite>(path);
            titleIcon.gameObject.SetActive(true);
            titleIcon.SetNativeSize();
        }
        else
        {
            titleIcon.gameObject.SetActive(false);
        }

        contentText.text = (string)jsonData["content"];
        // Closing only deactivates the panel, so it can be shown again without being rebuilt.
        this.btnClose.onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
        });

        StartCoroutine(ResizeScrollContent());
    }

    private IEnumerator ResizeScrollContent()
    {
        // The wait lets the new text go through layout first, so the forced rebuild measures the
        // final content size.
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
    }

   
}
