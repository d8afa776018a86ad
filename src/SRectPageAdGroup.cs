using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paged ad banner. It is filled once from the URL list and can be turned by event 108.
/// </summary>
public class SRectPageAdGroup : SRectPage
{
    //广告位容器
    public RectTransform container;
    //广告位预制
    public GameObject m_AdPrefab;
    //广告位大小
    public RectTransform m_AdPrefabSize;
    //单个广告指示区
    public GameObject m_AdClickPrefab;
    //广告点击区容器
    public Transform m_AdClickContainer;
    
    private bool hasInit = false;
    private List<AdClickItem> m_clickItemList = new List<AdClickItem>();

    private int currentIdx = -1;

    private void Awake()
    {
        m_AdPrefab.SetActive(false);
        m_AdClickPrefab.SetActive(false);
    }

    protected override void Start()
    {
        Singleton<EventMgr>.GetInst().AddEventListener<int>(108, ChangeAdPage);
    }

    public bool HasInit()
    {
        return hasInit;
    }

    public void InitGroup(List<string> urlList)
    {
        // The banner is built only once. Later calls are ignored even if they pass new URLs.
        if (hasInit) return;
        hasInit = true;

        for (int i = 0; i < urlList.Count; i++)
        {
            AdItem item = UIHelper.AddUIChild(m_AdPrefab, container.gameObject).GetComponent<AdItem>();
            if (item != null && !string.IsNullOrEmpty(urlList[i]))
            {
                item.Init(urlList[i], m_AdPrefabSize.rect.size);
            }
            AdClickItem clickItem = UIHelper.AddUIChild(m_AdClickPrefab, m_AdClickContainer.gameObject).GetComponent<AdClickItem>();
            clickItem.Init(i, i == 0);
            m_clickItemList.Add(clickItem);
        }

        Init(ChangeClickItem);
    }
    //更改广告位 图标
    public void ChangeClickItem(int index)
    {
        // Skips the loop when the same index is chosen again. OnRelease resets it to -1 so the
        // next call always applies.
        if (currentIdx == index) return;
        currentIdx = index;
        for (int i = 0; i < m_clickItemList.Count; i++)
        {
            if (m_clickItemList[i] != null)
            {
                m_clickItemList[i].ChangeState(m_clickItemList[i].Id == index );
            }
        }
    }

    private void ChangeAdPage(int pageIndex)
    {   
        ScrollToPage(pageIndex);
        OnPageChange?.Invoke(currentPage);
    }

    public void OnRelease()
    {
        currentIdx = -1;
    }

    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(108, ChangeAdPage);
    }
}
