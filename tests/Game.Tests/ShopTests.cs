using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using LitJson;
using StandIn;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Catalog = BrowseSteps.Bot + "CatalogPanel";
    const string Bag = BrowseSteps.Bot + "BookBagPanel";
    const string Pay = BrowseSteps.Mid + "PayBatchPanel";
    const string Orders = BrowseSteps.Bot + "OrderPanel";
    const string Detail = BrowseSteps.Bot + "OrderDetailPanel";

    static ShopState Shop => World.Server.GetState<ShopState>("shop");

    static void AddToCart(params int[] bookIds)
    {
        foreach (int id in bookIds)
        {
            World.Call(cb => Singleton<PostMgr>.GetInst().AddCart(id, cb));
        }
    }

    static List<GameObject> Cells() => World.Find(Bag + "/Scroll/Content").GetComponentsInChildren<ShopCarCell>().Select(c => c.gameObject).ToList();

    static void OpenBag(int rows)
    {
        World.Input("click " + BrowseSteps.Tab + "/Tabs/Bag");
        Assert.Equal("BookBagPanel", BrowseSteps.Page());
        Assert.True(World.Until(() => Cells().Count == rows));
    }

    [Fact]
    public void ABookIsAddedToTheCartFromItsCatalogue()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000101");
        BrowseSteps.SearchFor("合金");
        BrowseSteps.Click(World.Find(BrowseSteps.Bot + "SearchPanel/Result/Scroll/Content/SearchResultItem"));
        World.Input("click " + BrowseSteps.Bot + "RemindPanel/Window/ConfirmOnly");
        Assert.True(World.Until(() => World.Text(Catalog + "/All/Content/Head/BookName") == "化学（九年级下册）"));

        World.Input("click " + Catalog + "/Bottom/AddBag");
        Assert.True(World.Until(() => World.Shown(Catalog + "/Bottom/Added")));
        Assert.False(World.Shown(Catalog + "/Bottom/AddBag"));
        Assert.Equal(2, (int)Shop.Sessions[token].Cart.Single()["BookId"]);

        World.Input("click " + Catalog + "/Bottom/Added");
        Assert.True(World.Until(() => BrowseSteps.Page() == "BookBagPanel"));
        Assert.True(World.Until(() => World.Shown(Bag + "/Scroll/Content/ShopCarCell_0")));
        Assert.Equal("化学（九年级下册）", World.Text(Bag + "/Scroll/Content/ShopCarCell_0/Name"));
        Assert.Equal("¥ :28元", World.Text(Bag + "/Scroll/Content/ShopCarCell_0/Price"));
    }

    [Fact]
    public void TheCartTicksRowsAddsUpTheTotalAndPaysOnlyWhatIsTicked()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000102");
        AddToCart(2, 3, 5);
        OpenBag(3);
        Assert.All(Cells(), c => Assert.False(c.transform.Find("Tick").GetComponent<Toggle>().isOn));
        Assert.Equal("", World.Text(Bag + "/Bottom/Total"));

        World.Input("click " + Bag + "/Bottom/Pay");
        Assert.Equal("请选择课本再购买！", World.Tip);
        Assert.False(World.Shown(Pay));

        World.Input("click " + Bag + "/Scroll/Content/ShopCarCell_0/Tick");
        World.Input("click " + Bag + "/Scroll/Content/ShopCarCell_2/Tick");
        Assert.Equal("课本总价 ¥ :<color=red>53</color>元", World.Text(Bag + "/Bottom/Total"));
        Assert.Equal("去结算（2）", World.Text(Bag + "/Bottom/Pay/Text"));

        World.Input("click " + Bag + "/Bottom/All");
        Assert.Equal("课本总价 ¥ :<color=red>83</color>元", World.Text(Bag + "/Bottom/Total"));
        Assert.Equal("去结算（3）", World.Text(Bag + "/Bottom/Pay/Text"));
        World.Input("click " + Bag + "/Bottom/All");
        Assert.Equal("", World.Text(Bag + "/Bottom/Total"));
        Assert.Equal("去结算", World.Text(Bag + "/Bottom/Pay/Text"));

        World.Input("click " + Bag + "/Scroll/Content/ShopCarCell_1/Tick");
        World.Input("click " + Bag + "/Bottom/Pay");
        Assert.True(World.Shown(Pay));
        int cartId = (int)Shop.Sessions[token].Cart.First(c => (int)c["BookId"] == 3)["Id"];
        Assert.Equal(new[] { cartId }, CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID);
        Assert.Equal("1", CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum);
        Assert.False(CUserInfoManager.instance.isOrderEnterPay);
    }

    [Fact]
    public void DeletingTickedRowsOrOneRowReloadsTheCart()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000103");
        AddToCart(2, 3, 5);
        OpenBag(3);
        World.Input("click " + Bag + "/Top/Delete");
        Assert.Equal("您还没有选择课本！", World.Tip);

        World.Input("click " + Bag + "/Scroll/Content/ShopCarCell_0/Tick");
        World.Input("click " + Bag + "/Top/Delete");
        Assert.True(World.Until(() => Cells().Count == 2));
        Assert.Equal("删除成功", World.Tip);
        Assert.Equal("", World.Text(Bag + "/Bottom/Total"));
        Assert.Equal("去结算", World.Text(Bag + "/Bottom/Pay/Text"));
        Assert.Equal(new[] { "物理（八年级上册）", "科学（三年级下册）" }, BrowseSteps.Texts(Cells(), "Name"));

        World.Input("click " + Bag + "/Scroll/Content/ShopCarCell_1/Delete");
        Assert.True(World.Until(() => Cells().Count == 1));
        Assert.Equal(3, (int)Shop.Sessions[token].Cart.Single()["BookId"]);
        World.Input("click " + Bag + "/Scroll/Content/ShopCarCell_0/Delete");
        Assert.True(World.Until(() => World.Shown(Bag + "/NoData")));
        World.Input("click " + Bag + "/NoData/GoClass");
        Assert.True(World.Until(() => BrowseSteps.Page() == "HomePanel"));
    }

    [Fact]
    public void CheckoutShowsTheOrderWithTheNetworkDateAndItsPayButtonSubmitsItAndAsksForAPaymentThatStaysUnpaid()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000104");
        AddToCart(2, 3, 5, 6);
        // The order list, left on its unpaid tab, is current when the checkout brings it back.
        World.Input("click " + BrowseSteps.Tab + "/Tabs/My");
        World.Input("click " + BrowseSteps.Bot + "UserPanel/Menu/Order");
        World.Input("click " + Orders + "/Tabs/UnPay");
        World.Wait(0.2f);
        Assert.Empty(Cards());
        OpenBag(4);
        World.Input("click " + Bag + "/Bottom/All");
        World.Input("click " + Bag + "/Bottom/Pay");
        Assert.True(World.Shown(Pay));
        string today = DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day;
        Assert.True(World.Until(() => World.Text(Pay + "/Mid/Info/Time") == today));
        Assert.DoesNotContain("网络时间失败", World.Log.ToString());
        Assert.Equal("13900000104", World.Text(Pay + "/Mid/Info/Phone"));
        Assert.Equal("课本数量：4", World.Text(Pay + "/Mid/Books/Num"));
        Assert.Equal(">>应付价格:¥109", World.Text(Pay + "/Mid/Price/Will"));
        Assert.Equal(3, BrowseSteps.All(Pay + "/Mid/Books/Viewport/Grid", "ItemShopBook").Count);
        World.Input("click " + Pay + "/Mid/Books/ShowAll");
        Assert.Equal(new[] { "历史（七年级上册）" }, BrowseSteps.Texts(BrowseSteps.All(Pay + "/Mid/Books/All/Grid", "ItemShopBook"), "Name"));

        World.Input("click " + Pay + "/Pay");
        Assert.Equal("请选择支付方式", World.Tip);
        PayByAlipay();
        Assert.True(World.Until(() => World.Shown(BrowseSteps.Top + "PayDefaetTipWindow")));
        JsonObject order = Shop.Sessions[token].Orders.Single();
        Assert.Equal(new[] { 2, 3, 5, 6 }, order["Books"].AsArray().Select(b => (int)b["BookId"]));
        Assert.Equal("1", (string)order["PayType"]);
        Assert.Empty(Shop.Sessions[token].Cart);
        Assert.Contains((string)order["OrderNo"], (string)AndroidActivity.Calls.Last(c => c.Name == "Pay").Args[0]);

        World.Input("click " + BrowseSteps.Top + "PayDefaetTipWindow/Window/OK");
        World.Wait(0.1f);
        Assert.False(World.Shown(Pay));
        Assert.Equal("OrderPanel", BrowseSteps.Page());
        Assert.True(World.Until(() => Cards().Count == 1));
        Assert.Equal(0, (int)order["PayState"]);
    }

    [Fact]
    public void BuyingFromTheCatalogueChecksOutTheOneBookAtItsOldPriceWithTheDeviceDateOffline()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000105");
        CUserInfoManager.instance.m_CurrBID = 2;
        MonoSingleton<UIMgr>.GetInst().PushPanel("CatalogPanel");
        Assert.True(World.Until(() => World.Text(Catalog + "/All/Content/Head/BookName") == "化学（九年级下册）"));
        World.Input("net off");
        World.Input("click " + Catalog + "/Bottom/Buy");
        Assert.True(World.Until(() => World.Log.ToString().Contains("网络时间失败,改为获取系统时间")));
        Assert.Equal(DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day, World.Text(Pay + "/Mid/Info/Time"));
        Assert.Equal("课本数量：1", World.Text(Pay + "/Mid/Books/Num"));
        Assert.Equal(">>应付价格:¥36", World.Text(Pay + "/Mid/Price/Will"));
        Assert.Equal(new[] { "化学（九年级下册）" }, BrowseSteps.Texts(BrowseSteps.All(Pay + "/Mid/Books/Viewport/Grid", "ItemShopBook"), "Name"));
        Assert.Empty(CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID);

        World.Input("net on");
        PayByAlipay();
        Assert.True(World.Until(() => World.Shown(BrowseSteps.Top + "PayDefaetTipWindow")));
        Assert.Equal(2, (int)Shop.Sessions[token].Orders.Single()["Books"][0]["BookId"]);
    }

    /// <summary>The order list as the user centre's orders button opens it (its "全部" tab).</summary>
    static void OpenOrders()
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("OrderPanel", true);
        Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.BtnClick_OrderPanelChange, 0);
        World.Wait(0.2f);
    }

    static List<GameObject> Cards() => BrowseSteps.All(Orders + "/Scroll/Content", "OrderItem");

    static List<string> CardBooks(GameObject card) =>
        card.transform.Find("Scroll/DeleteFill/Fill/Books").GetComponentsInChildren<OrderBookGrid>().Select(b => b.m_BookContent.text).ToList();

    static string Order(Action<Action<JsonData>> request) => World.Call(request)["data"].ToString();

    [Fact]
    public void TheOrderListShowsOrdersByStateAndDeletesASwipedOne()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000106");
        AddToCart(2, 5);
        int[] cartIds = Shop.Sessions[token].Cart.Select(c => (int)c["Id"]).ToArray();
        string waiting = Order(cb => Singleton<PostMgr>.GetInst().SubmitOrder(cartIds, cb));
        string done = Order(cb => Singleton<PostMgr>.GetInst().ShopBuyBooK(3, cb));
        Shop.MarkPaid(done);
        string cancelled = Order(cb => Singleton<PostMgr>.GetInst().ShopBuyBooK(6, cb));
        Shop.Order(cancelled)["CreateTime"] = DateTime.Now.AddMinutes(-20).ToString(ShopState.TimeFormat, CultureInfo.InvariantCulture);

        OpenOrders();
        Assert.True(World.Until(() => Cards().Count == 3));
        Assert.Equal(new[] { "订单已取消", "订单已经完成", "" }, BrowseSteps.Texts(Cards(), "Scroll/DeleteFill/Fill/Des1/State"));
        Assert.Equal(new[] { false, false, true }, Cards().Select(c => c.transform.Find("Scroll/DeleteFill/Fill/Des1/Pay").gameObject.activeSelf));
        Assert.Equal("去付款", BrowseSteps.Texts(Cards(), "Scroll/DeleteFill/Fill/Des1/Pay/Text")[2]);

        World.Input("click " + Orders + "/Tabs/UnPay");
        Assert.True(World.Until(() => Cards().Count == 1));
        Assert.Equal("课本总价：¥53.00", World.Text(Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Des1/TotalPrice"));
        World.Input("click " + Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Des1/Drop");
        Assert.Equal(new[] { "¥28.00", "¥25.00" }, BrowseSteps.Texts(BrowseSteps.All(Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Books", "OrderBookGrid"), "Price"));
        Assert.True(World.Shown(Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Des2"));
        World.Input("click " + Orders + "/Tabs/Completed");
        Assert.True(World.Until(() => Cards().Count == 1 && CardBooks(Cards()[0]).SequenceEqual(new[] { "物理（八年级上册）" })));
        World.Input("click " + Orders + "/Tabs/Canceled");
        Assert.True(World.Until(() => Cards().Count == 1 && CardBooks(Cards()[0]).SequenceEqual(new[] { "历史（七年级上册）" })));

        string card = Orders + "/Scroll/Content/OrderItem";
        // Without the scroll view's glide, the strip goes as far as the drag (300 units) and the
        // card itself slides it on until the delete button is uncovered.
        World.Find(card + "/Scroll").GetComponent<ScrollRect>().inertia = false;
        World.Input("drag " + card + "/Scroll " + card + "/SwipeLeft");
        World.Wait(2);
        Assert.Equal(-460, World.Find(card + "/Scroll/DeleteFill").transform.localPosition.x);
        World.Input("click " + card + "/Scroll/DeleteFill/OrderDelete");
        Assert.True(World.Until(() => Cards().Count == 0));
        Assert.Null(Shop.Order(cancelled));
    }

    [Fact]
    public void AnOrdersDetailCountsDownItsPayTimeAndGoesToPayAgain()
    {
        string token = BrowseSteps.HomeLoggedIn("13900000107");
        AddToCart(2, 5);
        string id = Order(cb => Singleton<PostMgr>.GetInst().SubmitOrder(Shop.Sessions[token].Cart.Select(c => (int)c["Id"]).ToArray(), cb));
        OpenOrders();
        Assert.True(World.Until(() => Cards().Count == 1));
        World.Input("click " + Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Detail");
        Assert.Equal("OrderDetailPanel", BrowseSteps.Page());
        Assert.True(World.Until(() => World.Shown(Detail + "/Scroll/Content/Top")));
        Assert.Equal("订单待支付", World.Text(Detail + "/Scroll/Content/Top/Des1"));
        Assert.Equal("¥53.00", World.Text(Detail + "/Scroll/Content/Bottom/Price"));
        Assert.Equal("订单号：" + (string)Shop.Order(id)["OrderNo"], World.Text(Detail + "/Scroll/Content/Bottom/Number"));
        Assert.Equal("化学（九年级下册）\n科学（三年级下册）\n", World.Text(Detail + "/Scroll/Content/Bottom/BookName"));
        Assert.Equal("支付宝支付", World.Text(Detail + "/Scroll/Content/Bottom/PayWay"));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), World.Text(Detail + "/Scroll/Content/Bottom/PayDate1"));
        World.Wait(0.2f);
        Assert.Matches(@"^00:1[45]:\d\d$", World.Text(Detail + "/Scroll/Content/Bottom/RemainTimeDes/RemainTime"));
        Assert.Equal("前往支付", World.Text(Detail + "/Pay/Text"));

        World.Input("click " + Detail + "/Pay");
        Assert.True(World.Shown(Pay));
        Assert.True(CUserInfoManager.instance.isOrderEnterPay);
        Assert.Equal(id, CUserInfoManager.instance.m_OrderInfo.m_OrderID);
        World.Wait(0.1f);
        Assert.Equal("课本数量：2", World.Text(Pay + "/Mid/Books/Num"));
        Assert.Equal(">>应付价格:¥53", World.Text(Pay + "/Mid/Price/Will"));
        World.Input("click " + Pay + "/Top/Back");
        World.Wait(0.3f);

        World.Input("click " + Detail + "/Return");
        Assert.Equal("OrderPanel", BrowseSteps.Page());
        World.Wait(0.1f);
        Assert.True(World.Find(Orders + "/Tabs/UnPay").GetComponent<Toggle>().isOn);
        Assert.True(World.Until(() => Cards().Count == 1));
    }

    [Fact]
    public void AfterALogoutTheNextUsersOrderListIsTheirs()
    {
        BrowseSteps.HomeLoggedIn("13900000109");
        Order(cb => Singleton<PostMgr>.GetInst().ShopBuyBooK(3, cb));
        World.Input("click " + BrowseSteps.Tab + "/Tabs/My");
        World.Input("click " + BrowseSteps.Bot + "UserPanel/Menu/Order");
        Assert.True(World.Until(() => Cards().Count == 1));
        World.Input("click " + Orders + "/Top/Return");
        World.Input("click " + BrowseSteps.Bot + "UserPanel/ExitLogin");
        World.Input("click " + BrowseSteps.Bot + "UserPanel/SureMessage/Confirm");

        World.Input("click " + AccountSteps.Login + "/Login");
        World.Input("type " + AccountSteps.Register + "CodeView/Code " + AccountSteps.RequestCode("13900000110"));
        World.Input("click " + AccountSteps.Register + "CodeView/Login");
        Assert.True(World.Until(() => World.Shown(BrowseSteps.Home)));
        World.Input("click " + BrowseSteps.Tab + "/Tabs/My");
        World.Input("click " + BrowseSteps.Bot + "UserPanel/Menu/Order");
        World.Wait(0.2f);
        Assert.Empty(Cards());
    }

    /// <summary>How often the checkout found the order not yet paid (it checks again 5 s later).</summary>
    static int Checks() => World.LogCount("Unity-->检查ID:");

    /// <summary>Ticks Alipay on the open checkout and presses its pay button.</summary>
    static void PayByAlipay()
    {
        World.Input("click " + Pay + "/Mid/PayType/Alipay");
        World.Input("click " + Pay + "/Pay");
    }

    [Fact]
    public void APaymentCountsOnlyWhenTheOrdersPayStateAndOrderStateBothSaySo()
    {
        const string Complete = BrowseSteps.Top + "PayCompleteTipWindow";
        string token = BrowseSteps.HomeLoggedIn("13900000108");
        string id = Order(cb => Singleton<PostMgr>.GetInst().ShopBuyBooK(3, cb));
        OpenOrders();
        Assert.True(World.Until(() => Cards().Count == 1));
        World.Input("click " + Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Des1/Pay");
        Assert.True(World.Shown(Pay));
        World.Wait(0.1f);

        // The wallet (the billing stand-in) answers unpaid: the order is paid for again, no new one.
        PayByAlipay();
        Assert.True(World.Until(() => World.Shown(BrowseSteps.Top + "PayDefaetTipWindow")));
        Assert.Equal(new[] { id }, Shop.Sessions[token].Orders.Select(o => ((int)o["Id"]).ToString()));
        Assert.Equal("1", (string)Shop.Order(id)["PayType"]);
        World.Input("click " + BrowseSteps.Top + "PayDefaetTipWindow/Window/OK");
        World.Wait(0.1f);
        Assert.False(World.Shown(Pay));
        Assert.Equal("OrderPanel", BrowseSteps.Page());
        Assert.True(World.Find(Orders + "/Tabs/UnPay").GetComponent<Toggle>().isOn);
        Assert.True(World.Until(() => Cards().Count == 1));

        World.Input("click " + Orders + "/Scroll/Content/OrderItem/Scroll/DeleteFill/Fill/Des1/Pay");
        World.Wait(0.1f);
        AndroidActivity.PayResult = "9000";
        try
        {
            PayByAlipay();
            Assert.True(World.Until(() => Checks() == 1));
        }
        finally
        {
            AndroidActivity.PayResult = "6001";
        }
        Assert.Equal("出现异常", World.Tip);
        Shop.Order(id)["PayState"] = 1;
        Assert.True(World.Until(() => Checks() == 2));
        Assert.False(World.Shown(Complete));
        Shop.MarkPaid(id);
        Assert.True(World.Until(() => World.Shown(Complete)));
        Assert.Equal(2, Checks());
    }
}
