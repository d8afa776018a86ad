/*
 * Fills one list entry: the name is set at once, while the background sprite is fetched by URL.
 * The entry is only activated inside that callback, whether or not the fetch succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpItem : MonoBehaviour
{
    public Image m_Bg;
    public Text m_Text;
    private ListItemInfo m_ExpItemListInfo;

    public void InitExpItem(ListItemInfo info)
    {
        m_ExpItemListInfo = info;
        m_Text.text = m_ExpItemListInfo.m_strItemName;
        NetworkMgr.GetInst().GetSprite(m_ExpItemListInfo.m_strImageURL, (isSuccess, msg, s) =>
        {
            m_Bg.sprite = s;
            Debug.LogError(m_ExpItemListInfo.m_strImageURL);
            this.gameObject.SetActive(true);
        });
    }
}
