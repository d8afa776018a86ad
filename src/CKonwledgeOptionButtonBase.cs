/*
 * Base for an answer option button. Start caches the Image on button and InitButton keeps the
 * option data, while the virtual explain, reset and hide hooks do nothing here so that subclasses
 * can override them.
 */
using UnityEngine;
using UnityEngine.UI;


public class CKonwledgeOptionButtonBase : MonoBehaviour
{
    public Button button;

    protected Image btnImage;
    protected Sprite defaultSprite_;
    protected CKnowledgeOptionButtonInfo info_;

    protected virtual void Start()
    {
        if (button != null)
        {
            btnImage = button.GetComponent<Image>();
        }
    }

    public virtual void InitButton(CKnowledgeOptionButtonInfo info)
    {
        info_ = info;
    }

    public virtual void ShowExplainInfo(bool isTrue) { }

    public virtual void ResetDefault() { }

    public virtual void ClickShowHide() { }

    private void OnDestroy()
    {
        info_ = null;
        defaultSprite_ = null;
    }
}
