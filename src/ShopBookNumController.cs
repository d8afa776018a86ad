/*
 * Lists the books from CUserInfoManager.m_DicBookInfo: the first three go into the main container
 * and any others into a second container revealed by the show-all button. Start sets up a pool of
 * book items from the template and then builds both lists, allocating every entry from that pool.
 */
using System.Collections.Generic;
using ObjectPoolSystem;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ShopBookNumController : MonoBehaviour {

    private List<ItemShopBook> bookItems = new List<ItemShopBook>();
    private List<ItemShopBook> bookItemsAll = new List<ItemShopBook>();
    private List<ShopBookItem> shopCarItems = new List<ShopBookItem>();
    private  CObjectPoolManager<ItemShopBook> mItemPool;
    public Button btn_ShowAllBook;
    public ItemShopBook itemShopBook;
    [SerializeField]private Transform itemBooksContainer;
    [SerializeField]private Transform itemBooksContainerAll;

	// Use this for initialization
	public void Start ()
    {
        ShowPartBook();
    }

    /// <summary>
    /// 展示课本
    /// </summary>
    void ShowPartBook()
    {
        bookItems = new List<ItemShopBook>();
        bookItemsAll = new List<ItemShopBook>();
        //初始化订单物品池
        mItemPool = new CObjectPoolManager<ItemShopBook>();
        mItemPool.InitUIPool(itemShopBook, (int)eObjectPoolType.eShopItemBook, 4, itemBooksContainer.gameObject,"Img_ItemBuyBook");
        mItemPool.Free(itemShopBook.GetComponent<ItemShopBook>());

        CreateBooks(CUserInfoManager.instance.m_DicBookInfo);
    }

    /// <summary>
    /// 创建课本
    /// </summary>
    private void CreateBooks(List<ShopBookItem> infos)
    {
        bookItems.Clear();
        bookItemsAll.Clear();
        int itemNum = infos.Count;
        // With three or fewer books the show-all button is hidden and the second container stays
        // empty.
        if (itemNum<=3)
        {
            btn_ShowAllBook.gameObject.SetActive(false);
        }
        else
        {
            // Height is 350 per full row of three, using integer division: 8 books give 8 / 3 = 2
            // rows, or 700.
            itemBooksContainerAll.GetComponent<RectTransform>().sizeDelta = new Vector2(1020, ((itemNum  / 3)  * 350));

            for (int i = 3; i < itemNum; i++)
            {
                ItemShopBook obj = mItemPool.Allocate();
                RectTransform itemRect = obj.GetComponent<RectTransform>();

                itemRect.SetAsLastSibling();
                itemRect.SetParent(itemBooksContainerAll, true);

                // SetParent keeps world position and scale, so both are reset to place the item at
                // the container origin at scale one.
                itemRect.localPosition = Vector3.zero;
                itemRect.localScale = Vector3.one;

                obj.InitShopBookItem(infos[i]);

                bookItemsAll.Add(obj);
            }
        }

        // Caps the main list at three, e.g. 8 books give 3 here after 5 went to the second
        // container.
        itemNum = itemNum > 3 ? 3 : itemNum;

        for (int i = 0; i < itemNum; i++)
        {
            ItemShopBook obj = mItemPool.Allocate();
            RectTransform itemRect = obj.GetComponent<RectTransform>();

            itemRect.SetAsLastSibling();
            itemRect.SetParent(itemBooksContainer, true);

            itemRect.localPosition = Vector3.zero;
            itemRect.localScale = Vector3.one;
            
            obj.InitShopBookItem(infos[i]);

            bookItems.Add(obj);
        }
    }
    
}
