/*
 * On entering, this panel shows the user's current label content with literal backslash-n pairs
 * turned into line breaks, then rebuilds its layout to fit the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SportLabelContent : BasePanel
{
    public Text _text;
    public RectTransform content;

    public override void OnEnter()
    {
        base.OnEnter();
        SetText(CUserInfoManager.instance.m_LabelContent.Replace("\\n", "\n"));
    }
    
    public void SetText (string s)
    {
        _text.text = s;
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
    }
}
