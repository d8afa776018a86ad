/*
 * Drop target for a sort exercise: Init sizes, places and labels it from its info, CheckIdList
 * tests a dropped item's id against the info's option list, and OnRelease attaches the dropped
 * item here. Init relies on the RectTransform cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 目標排序PrefabBのひとつひとつを表す
/// </summary>
public class CKnowledgeSortItemB : MonoBehaviour
{
    [SerializeField]
    protected Text m_text = null;

    /// <summary>
    /// 完了後にくっつける先
    /// </summary>
    [SerializeField]
    protected Transform m_itemARoot = null;

    /// <summary>
    /// Set by Init; CheckIdList reads it, so calling that before Init throws.
    /// </summary>
    protected CKnowledgeSortItemBInfo info_ = null;

    protected RectTransform rectTransform = null;
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    public void Init(CKnowledgeSortItemBInfo cKonwledgeSortItemBInfo)
    {
        info_ = cKonwledgeSortItemBInfo;

        rectTransform.sizeDelta = info_.m_UIsizeDelta;
        rectTransform.anchoredPosition = info_.m_UIPos;

        m_text.text = info_.m_content;
    }

    /// <summary>
    /// デフォルトの状態にする。
    /// </summary>
    public void ResetDefault()
    {
    }

    /// <summary>
    /// NGOKのオプションのチェック。
    /// </summary>
    public bool CheckIdList(int id_)
    {
        // Linear scan that stops at the first match; an empty list always yields false.
        for (int i = 0; i < info_.m_optionIdList.Count; ++i)
        {
            if (info_.m_optionIdList[i] == id_)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ドロップされたとき。
    /// </summary>
    public void OnRelease(CKnowledgeSortItemA cKnowledgeSortItemA, System.Action itemAToList)
    {
        AddAnswer(cKnowledgeSortItemA, itemAToList);
    }

    /// <summary>
    /// 回答くっつける。
    /// </summary>
    protected void AddAnswer(CKnowledgeSortItemA itemA_, System.Action itemAToList)
    {
        // With no attach root assigned, the item is parented to this object itself.
        itemA_.transform.SetParent(m_itemARoot != null ? m_itemARoot : transform);
        itemAToList?.Invoke();
        // Rebuilds layout immediately so the newly attached item is positioned this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
}
