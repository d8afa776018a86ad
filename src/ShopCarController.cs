/*
 * Keeps the cart rows in shopCarItems, which feed the reusable scroll list, and keeps their ticks
 * in step with the cells. Start subscribes to two events: a cell's toggle updates one row, and a
 * successful delete reloads the cart from the server. After a tick change or a reload the total
 * price and count are raised as events, both computed from ticked rows only.
 * GetAllShopCarIDAndBook copies ticked rows into the shared order info before paying, and
 * OnDestroy removes both listeners.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class ShopCarController : ReuseScroller.BaseController<ShopCarItem> {

    /// <summary>
    /// RectTransform
    /// </summary>
    public RectTransform RectTransform {
        get {
            return rectTransform;
        }
    }

    /// <summary>
    /// 购物车列表
    /// </summary>
    List<ShopCarItem> shopCarItems = new List<ShopCarItem>();

    protected override void Start() {
        base.Start();

        //监听Item选中
        Singleton<EventMgr>.GetInst().AddEventListener<int, bool>(EventDefine.ON_SHOPCARCELL_ITEM_CLICKED, ShopCarItemCallback);
        Singleton<EventMgr>.GetInst().AddEventListener(EventDefine.ON_SHOPCARCELL_DELETE, InitShopCarController);
    }

    public void TogClickUpdateList(bool value) {
        // With no rows no events fire, so the shown total and count stay as they were.
        if (shopCarItems.Count == 0) {
            Debug.Log("No data.");
            return;
        }
        // 记录ScrollRect滚动垂直位置
        float _horizontalNormalizedPos = scrollRect.verticalNormalizedPosition;
        // Each row is read out, changed and written back, so the new tick lands in the list even
        // if ShopCarItem is a value type.
        for (int i = 0; i < shopCarItems.Count; i++) {
            ShopCarItem temp = shopCarItems[i];
            temp.isOn = value;
            shopCarItems[i] = temp;
        }
        // 刷新滚动视图CellData数据源
        CellData = shopCarItems;
        // 预估购物车价格
        Singleton<EventMgr>.GetInst().EventTrigger<float>(EventDefine.ON_SHOPPINGCARTITEM_TOTALPRICE, GetTotalPrice());
        // 预估购物车订单数量
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventDefine.ON_SHOPCARCELL_UPDATE_CARTNUM, GetBookNum());
        // Puts back the position read before CellData was reassigned, offset slightly so the view
        // does not jump to another place in the list.
        scrollRect.verticalNormalizedPosition = _horizontalNormalizedPos + 0.0001f;
    }

    /// <summary>
    /// Returns the ids of ticked rows in list order, or an empty list when none is ticked.
    /// </summary>
    public List<int> GetDeleteList() {
        List<int> _deleteList = new List<int>();
        foreach (ShopCarItem shopItem in shopCarItems) {
            if (shopItem.isOn) {
                _deleteList.Add(shopItem.shopCarId);
            }
        }
        return _deleteList;
    }

    // 获取购物车订单总金额
    public float GetTotalPrice() {
        // Adding as decimal avoids float rounding build-up: ticked rows priced 12.5 and 7.3 give
        // 19.8, unticked rows add nothing and an empty list gives 0.
        decimal _totalPrice = 0;
        foreach (ShopCarItem shopItem in shopCarItems) {
            if (shopItem.isOn) {
                _totalPrice = _totalPrice + (decimal)shopItem.bookPrice;
            }
        }
        return (float)_totalPrice;
    }

    /// <summary>
    /// Changes only the first row with a matching id; if none matches nothing changes, but the
    /// price and count events still fire.
    /// </summary>
    void ShopCarItemCallback(int id, bool value) {
        for (int i = 0; i < shopCarItems.Count; i++) {
            if (shopCarItems[i].shopCarId == id) {
                ShopCarItem temp = shopCarItems[i];
                temp.isOn = value;
                shopCarItems[i] = temp;
                break;
            }
        }
        // 预估购物车价格
        Singleton<EventMgr>.GetInst().EventTrigger<float>(EventDefine.ON_SHOPPINGCARTITEM_TOTALPRICE, GetTotalPrice());
        // 预估购物车订单数量
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventDefine.ON_SHOPCARCELL_UPDATE_CARTNUM, GetBookNum());
    }

    // 获取购物车订单数量
    public int GetBookNum() {
        // Counts ticked rows, one per cart entry, so a count of 3 means three ticked rows.
        int _BookNum = 0;
        for (int i = 0; i < shopCarItems.Count; i++) {
            if (shopCarItems[i].isOn == true) {
                _BookNum++;
            }
        }
        return _BookNum;
    }

    // 获取购物车选中id和书籍集
    public void GetAllShopCarIDAndBook() {
        // For rows [A ticked, B not, C ticked] the ids become A and C and the count "2". With no
        // rows the loop never runs, so the id and book lists end empty while the count and price
        // keep their earlier values.
        int _BookNum = 0;

        CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID.Clear();
        CUserInfoManager.instance.m_DicBookInfo.Clear();

        for (int i = 0; i < shopCarItems.Count; i++) {
            if (shopCarItems[i].isOn == true) {
                _BookNum++;
                CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID.Add(shopCarItems[i].shopCarId);
                CUserInfoManager.instance.m_DicBookInfo.Add(new ShopBookItem(shopCarItems[i].bookName, shopCarItems[i].bookName, shopCarItems[i].bookUrl, shopCarItems[i].bookDescr));
            }
            // 更新支付的订单数量
            CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum = _BookNum.ToString();
            // 更新支付的订单价格
            CUserInfoManager.instance.m_OrderInfo.m_OrderPrice = GetTotalPrice().ToString();
        }
    }

    protected override float GetCellSize(int index) {
        // Every row has the same height, defaultCellSize.
        return defaultCellSize;
    }

    public void InitShopCarController() {
        // Emptying the rows first makes the two events below report 0 and 0 before the server
        // answers.
        shopCarItems.Clear();
        CellData.Clear();
        // The reloaded rows start unticked, so the total and the count go back to nothing.
        Singleton<EventMgr>.GetInst().EventTrigger<float>(EventDefine.ON_SHOPPINGCARTITEM_TOTALPRICE, GetTotalPrice());
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventDefine.ON_SHOPCARCELL_UPDATE_CARTNUM, GetBookNum());
        Singleton<PostMgr>.GetInst().GetCartList((json) => {
            // A non-zero code shows the server's message and leaves the list empty.
            if (int.Parse(json.TryParse("code")) != 0) {
                Debug.Log("Shop Car No data");
                MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message"));
                return;
            }
            int course_num = json["data"].Count;
            // ON_Shopcar_Empty gets true only when the server returns no rows.
            bool emptyShopCar = course_num == 0 ? true : false;
            //隐藏购物车
            Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.ON_Shopcar_Empty, emptyShopCar);
            BookInfo _book;
            for (int i = 0; i < course_num; i++) {
                // Rows are keyed by the cart entry's Id, not the book's, and all start unticked.
                int _shopcarID = int.Parse(json["data"][i].TryParse("Id"));
                _book = json["data"][i]["BookInfo"].GetBookInfo();
                shopCarItems.Add(new ShopCarItem(_book.Id, _shopcarID, _book.Name, _book.Semester, _book.CategoryName,
                    _book.Price, _book.ShortDescription, false));
            }
            //创建购物车列表
            CellData = shopCarItems;
        });
    }

    protected override void OnDestroy() {
        // Removes both handlers so EventMgr no longer calls into this destroyed controller.
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventDefine.ON_SHOPCARCELL_DELETE, InitShopCarController);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int, bool>(EventDefine.ON_SHOPCARCELL_ITEM_CLICKED, ShopCarItemCallback);
    }
}
