/*
 * Builds a list of ExpItem entries by cloning the m_Item template next to itself, once for each
 * ListItemInfo. Each clone is passed to the caller together with its entry's id. Start moves the
 * list to the first sibling, so later siblings draw over it. ExpItemListInfo and ListItemInfo hold
 * the data it reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpItemList : MonoBehaviour
{
    private ExpItemListInfo m_ExpItemListInfo = new ExpItemListInfo();
    public ExpItem m_Item;

    private void Start()
    {
        this.gameObject.GetComponent<RectTransform>().SetAsFirstSibling();

    }

    public void InitExpItemList(ExpItemListInfo info, System.Action<int, GameObject> objectcallback)
    {
        m_ExpItemListInfo = info;
        for (int i = 0, length = m_ExpItemListInfo.m_ListItemInfos.Count; i < length; i++)
        {
            // Clones are added to the template's parent, so they sit beside the template rather
            // than under it.
            GameObject itemClone = UIHelper.AddUIChild(m_Item.gameObject, m_Item.transform.parent.gameObject);
            Debug.LogError(gameObject);
            
            ExpItem itemInfo = itemClone.GetComponent<ExpItem>();
            itemClone.transform.localScale = Vector3.one;
            itemInfo.InitExpItem(m_ExpItemListInfo.m_ListItemInfos[i]);
            // Lets the caller map each entry id to its clone, for example to hook up clicks.
            objectcallback(m_ExpItemListInfo.m_ListItemInfos[i].m_ID,itemClone);

        }
    }
}
public class ExpItemListInfo : CKUIBase
{
    public int m_eventid = 0;
    public List<ListItemInfo> m_ListItemInfos=new List<ListItemInfo>();
    public string m_sResName = "";
}

public class ListItemInfo
{
    public int m_ID=0;
    public string m_strItemName = "";
    public string m_strImageURL = "";
}
