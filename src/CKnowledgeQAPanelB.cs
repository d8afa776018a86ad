/*
 * Panel for type "17" entries: it adds one item per row beside the template and rebuilds the
 * scroll content's layout after items report their content.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQAPanelB:  CKnowledgeQAPanelBase {

	[SerializeField] private CKnowledgeQAPanelBItem listItem;
	[SerializeField] private ScrollRect scrollRect;
    private bool viewIsChanged = false;

    private void Update()
    {
        // Any item may set the flag and it is cleared here, so several items finishing in one
        // frame cause only one rebuild.
        if (viewIsChanged)
        {
            viewIsChanged = false;
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
        }
    }

    protected override void InitView ()
    {
		for (int i = 0; i < jsonDatas.Count; i++)
		{
			GameObject go = UIHelper.AddUIChild (listItem.gameObject, listItem.transform.parent.gameObject, true);
			CKnowledgeQAPanelBItem item=go.GetComponent<CKnowledgeQAPanelBItem> ();
			item.SetData (jsonDatas [i]);
            item.OnViewInited = () => { viewIsChanged = true; };
		}
	}
}
