/*
 * Shows one cart row in a reusable scroll list and wires its three controls. The toggle reports
 * the row's tick through EventMgr. The pay button replaces the shared order info with this single
 * book and opens the pay panel. The delete button asks the server to remove the row and, on
 * success, raises an event that makes the controller reload the cart.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopCarCell : ReuseScroller.BaseCell<ShopCarItem> {

    /// <summary>
    /// 内容开关
    /// </summary>
    public Toggle toggle;

    /// <summary>
    /// 支付组件
    /// </summary>
    public Button button;

    /// <summary>
    /// 删除组件
    /// </summary>
    public Button btnDelete;

    /// <summary>
    /// 图书封面
    /// </summary>
    public Image BookImg;

    /// <summary>
    /// 课本名称1
    /// </summary>
    public Text TxtBook1;

    /// <summary>
    /// 课本名称2
    /// </summary>
    public Text TxtBook2;

    /// <summary>
    /// 学期
    /// </summary>
    public Text TxtCe;

    /// <summary>
    /// 阶段
    /// </summary>
    public Text TxtDescr;

    /// <summary>
    /// 价格
    /// </summary>
    public Text TxtPrice;
    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// 更新表格数据
    /// </summary>
    public override void UpdateContent(ShopCarItem item) {
        //先移除所有切注册
        toggle.onValueChanged.RemoveAllListeners();
        // Cells are reused for other rows, so old listeners, which capture an earlier item, must
        // go before new ones are added or one click would act on several rows.
        button.onClick.RemoveAllListeners();
        btnDelete.onClick.RemoveAllListeners();
        // isOn is set after the toggle listener is removed, so filling a cell raises no click
        // event.
        toggle.isOn = item.isOn;

        TxtBook1.text = TxtBook2.text = item.bookName;
        TxtCe.text = item.bookCe;
        TxtDescr.text = item.bookDescr;
        BookImg.sprite = GetBookSprite(item.bookDescr);
        // A price of 25 shows as "¥ :25元".
        TxtPrice.text = string.Format("¥ :{0}元", item.bookPrice);

        // ShopCarController.ShopCarItemCallback receives the shopCarId and the new tick and
        // updates the price and count.
        toggle.onValueChanged.AddListener((bool value) => {
            Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.ON_SHOPCARCELL_ITEM_CLICKED, item.shopCarId, value);
        });

        button.onClick.AddListener(() => {
            Debug.Log("打开支付页面，当前被选中" + item.shopCarId);
            // The order lists are cleared first, so paying from one row never carries ids or books
            // left from an earlier order; the count is set to 1 to match.
            CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID.Clear();
            CUserInfoManager.instance.m_DicBookInfo.Clear();
            CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID.Add(item.shopCarId);
            CUserInfoManager.instance.m_OrderInfo.m_OrderPrice = item.bookPrice.ToString();
            CUserInfoManager.instance.m_DicBookInfo.Add(new ShopBookItem(item.bookName, item.bookName, item.bookUrl, item.bookDescr));
            CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum = 1.ToString();
            CUserInfoManager.instance.isOrderEnterPay = false;
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID);
        });

        btnDelete.onClick.AddListener(() => {
            List<int> deleteList = new List<int>(2);
            deleteList.Add(item.shopCarId);
            Singleton<PostMgr>.GetInst().DeleteCart(deleteList, (data) => {
                btnDelete.interactable = false;
                // When code cannot be parsed, TryParse leaves it at 0, which the check below
                // treats as success.
                int.TryParse(data.TryParse("code"), out int code);
                if (code != 0) {
                    MonoSingleton<CommonTips>.GetInst().ShowTips("请求失败，请重试");
                    btnDelete.interactable = true;
                    return;
                }
                MonoSingleton<CommonTips>.GetInst().ShowTips("删除成功");
                // ShopCarController answers this event by reloading the whole cart from the
                // server.
                Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.ON_SHOPCARCELL_DELETE);
                btnDelete.interactable = true;
                Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.书包界面, "课本删除");
            });
        });
    }

    /// <summary>
    /// The book's description, not its name, is used as the sprite file name.
    /// </summary>
    private Sprite GetBookSprite(string StrSprite) {
        return Resources.Load<Sprite>("UI/ClassIcon/" + StrSprite);
    }
}
