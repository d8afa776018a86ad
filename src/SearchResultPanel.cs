/*
 * Shows SearchPanel's full result list using rows borrowed from a CObjectPoolManager. Init returns
 * the previous rows to the pool, allocates one row per CSearchInfo under Container, updates the
 * count text and scrolls to the top. FreeSearchResultItems is also called on its own to empty the
 * list.
 */
using LitJson;
using ObjectPoolSystem;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchResultPanel : MonoBehaviour
{
    [SerializeField]
    protected Text CountText;

    [SerializeField]
    protected SearchResultItem SearchResultPrefab;
    [SerializeField]
    protected Transform Pool;
    [SerializeField]
    protected RectTransform Container;
    [SerializeField]
    protected ScrollRect ScrollRect;
    [SerializeField]
    protected Button Btn_ToTop;

    private List<SearchResultItem> searchResultItemList = new List<SearchResultItem>();
    private CObjectPoolManager<SearchResultItem> searchResultPool;

    private void Awake()
    {
        searchResultPool = new CObjectPoolManager<SearchResultItem>();
        // The pool is built in Awake, so Init and FreeSearchResultItems depend on Awake having
        // run.
        searchResultPool.InitUIPool(SearchResultPrefab, 10, 20, Pool.gameObject, "SearchResultItem");
        SearchResultPrefab.gameObject.SetActive(false);

        ScrollRect.onValueChanged.AddListener(OnScrollRectUpdate);
        Btn_ToTop.onClick.AddListener(() =>
        {
            ScrollRect.verticalNormalizedPosition = 1;
        });
        Btn_ToTop.gameObject.SetActive(false);
    }

    public void Init(List<CSearchInfo> infos)
    {
        FreeSearchResultItems();
        CreateSearchResultItems(infos);
        CountText.text = string.Format("共{0}条结果", infos.Count);

        Btn_ToTop.gameObject.SetActive(false);
        ScrollRect.verticalNormalizedPosition = 1;
    }

    public void FreeSearchResultItems()
    {
        int itemNumber = searchResultItemList.Count;
        if(itemNumber > 0)
        {
            // Each tracked row goes back to the pool before the list is cleared, so the list never
            // refers to a freed row.
            for (int i = itemNumber - 1; i >= 0; i--)
            {
                searchResultPool.Free(searchResultItemList[i]);
            }
        }
        searchResultItemList.Clear(); 
    }

    private void CreateSearchResultItems(List<CSearchInfo> infos)
    {
        for (int i = 0, n = infos.Count; i < n; i++)
        {
            SearchResultItem item = searchResultPool.Allocate();

            // Pooled rows are reparented without keeping world position and reset to zero position
            // and unit scale, so a reused row starts from the same transform.
            item.cachedTrasnform.SetParent(Container, false);
            item.cachedTrasnform.localPosition = Vector3.zero;
            item.cachedTrasnform.localScale = Vector3.one;
            item.Init(infos[i]);
            searchResultItemList.Add(item);
        }
    }

    private void OnScrollRectUpdate(Vector2 pos)
    {
        // Same rule as SearchPanel's, except the button appears below 0.75, a quarter of the way
        // down; content up to 2000 high leaves the button as it was.
        if (Container.sizeDelta.y > 2000)
        {
            SetGoActive(Btn_ToTop, ScrollRect.verticalNormalizedPosition < 0.75f);
        }
    }

    private void SetGoActive(Component com, bool value = false)
    {
        com.gameObject.SetActive(value);
    }
}
