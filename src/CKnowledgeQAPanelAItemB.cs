/*
 * Item variant that also fills itemDesc with the row's "remark" after base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQAPanelAItemB : CKnowledgeQAPanelAItemBase
{
    [SerializeField] private Text itemDesc;

    protected override void InitView()
    {
        base.InitView();
        itemDesc.text = (string)jsonData["remark"];
    }
}
