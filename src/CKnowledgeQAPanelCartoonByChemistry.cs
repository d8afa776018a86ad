/*
 * Init hides this object; OnActive shows or hides it and moves m_Panel last among its siblings.
 */
using UnityEngine;

public class CKnowledgeQAPanelCartoonByChemistry : CKnowledgeQAPanelCartoon
{
    [SerializeField] private Transform m_Panel;

    protected override void InitView()
    {
        base.InitView();
    }

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void OnActive(bool isActive)
    {
        gameObject.SetActive(isActive);
        // This also runs when hiding; in Unity UI, the last sibling draws on top.
        m_Panel.SetAsLastSibling();
    }
}
