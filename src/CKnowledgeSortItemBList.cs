/*
 * Clones the sortItemB template under this object once per entry of sortItemBInfoList, initialises
 * each CKnowledgeSortItemB from its entry, and resets them all together. The info list must be
 * filled before InitList; clones without the component are skipped and not tracked.
 */
using System.Collections.Generic;
using UnityEngine;

public class CKnowledgeSortItemBList : MonoBehaviour
{
    [SerializeField] protected CKnowledgeSortItemB sortItemB;

    [HideInInspector] public List<CKnowledgeSortItemBInfo> sortItemBInfoList = new List<CKnowledgeSortItemBInfo>();
    protected List<CKnowledgeSortItemB> sortItemBList = new List<CKnowledgeSortItemB>();

    public void InitList()
    {
        if (sortItemB != null)
        {
            // Earlier clones are not cleared, so each InitList call adds another full set.
            for (int i = 0; i < sortItemBInfoList.Count; i++)
            {
                GameObject item = UIHelper.AddUIChild(sortItemB.gameObject, gameObject, true);
                if (item != null)
                {
                    CKnowledgeSortItemB knowledgeSortItemB = item.GetComponent<CKnowledgeSortItemB>();
                    if (knowledgeSortItemB != null)
                    {
                        knowledgeSortItemB.Init(sortItemBInfoList[i]);
                        sortItemBList.Add(knowledgeSortItemB);
                    }
                }
            }
        }
    }

    public void ResetDefault()
    {
        for (int j = sortItemBList.Count, i = 0; i < j; i++)
        {
            sortItemBList[i].ResetDefault();
        }
    }
}
