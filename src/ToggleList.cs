/*
 * Builds a toggle list by cloning m_btnTarget under this object, once for each CKListToggleInfo
 * entry. Only the first clone is switched on here, and each clone is passed to the caller with its
 * entry's id. Start moves the list to the last sibling, so it draws over its siblings.
 */
using UnityEngine;

public class ToggleList : MonoBehaviour
{
    private CKListToggleInfo m_CKListToggleInfo = new CKListToggleInfo();
    public CKListToggle m_btnTarget;


    private void Start()
    {
        this.gameObject.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public void InitToggleList(CKListToggleInfo info, System.Action<int, GameObject> objectcallback)
    {
        m_CKListToggleInfo = info;
        for (int i = 0, length = m_CKListToggleInfo.m_ListToggleInfos.Count; i < length; i++)
        {
            // Clones are parented to this object itself, unlike ExpItemList, which uses the
            // template's parent.
            GameObject chilceClone = UIHelper.AddUIChild(m_btnTarget.gameObject, this.gameObject);
            CKListToggle tooggleClone = chilceClone.GetComponent<CKListToggle>();
            chilceClone.transform.localScale = Vector3.one;
            tooggleClone.InitToggle(m_CKListToggleInfo.m_ListToggleInfos[i]);
            if (i == 0)
            {
                // The first entry starts selected; with no entries nothing is selected.
                tooggleClone.m_Toggle.isOn = true;
            }
            objectcallback(m_CKListToggleInfo.m_ListToggleInfos[i].m_ID, chilceClone);

        }
    }


}
