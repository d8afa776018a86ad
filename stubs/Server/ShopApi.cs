// Shop endpoints of the stand-in server: a cart and orders for each login token, checkout (an order
// from cart rows or from one book), the payment request and the app-store preparation, the order
// list, detail and delete, and the network date that the checkout shows. No payment goes through
// here: Payment only hands back a pay string, and an order becomes paid only when a test marks it
// with ShopState.MarkPaid. An order left unpaid for 15 minutes is cancelled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    public sealed class ShopState
    {
        public sealed class Session
        {
            public readonly List<JsonObject> Cart = new List<JsonObject>();
            public readonly List<JsonObject> Orders = new List<JsonObject>();
        }

        public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public int NextCartId = 1;
        public int NextOrderId = 1001;

        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        public static readonly TimeSpan PayTime = TimeSpan.FromMinutes(15);

        public JsonObject Order(string id) =>
            Sessions.Values.SelectMany(s => s.Orders).FirstOrDefault(o => HasId(o, id));

        /// <summary>Whether the order's id is the id the app sent.</summary>
        internal static bool HasId(JsonObject order, string id) => ((int)order["Id"]).ToString() == id;

        /// <summary>For a test: the order is paid (by the pay type it asked for, or Alipay).</summary>
        public void MarkPaid(string orderId)
        {
            JsonObject order = Order(orderId);
            order["PayState"] = 1;
            order["OrderState"] = 1;
            order["PayPrice"] = order["TotalPrice"].DeepClone();
            order["PayTime"] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
            if ((string)order["PayType"] == "") order["PayType"] = "1";
        }
    }

    public static class ShopApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("Shopping/AddCart", r => WithSession(r, AddCart));
            s.Route("Shopping/CartList", r => WithSession(r, CartList));
            s.Route("Shopping/DeleteCart", r => WithSession(r, DeleteCart));
            s.Route("Shopping/SubmitOrder", r => WithSession(r, SubmitOrder));
            s.Route("Shopping/BuyBook", r => WithSession(r, BuyBook));
            s.Route("Shopping/Payment", r => WithSession(r, Payment));
            s.Route("Shopping/ApplePayPreheat", r => WithSession(r, ApplePayPreheat));
            s.Route("Shopping/ApplePayAgain", r => WithSession(r, ApplePayAgain));
            s.Route("Order/GetOrders", r => WithSession(r, GetOrders));
            s.Route("Order/GetOrderDetail", r => WithSession(r, OrderReply));
            s.Route("Order/GetOrderById", r => WithSession(r, OrderReply));
            s.Route("Order/DeleteOrders", r => WithSession(r, DeleteOrders));
            // The network date (milliseconds since 1970 after "0=") that PayBatchPanel fetches.
            s.Route("cgi-bin/gts/time5a.pr", r => Reply.Text("0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
        }

        static ShopState State(Request r) => r.Server.GetState<ShopState>("shop");

        /// <summary>Runs an endpoint with the cart and orders of the request's token (login needed).</summary>
        static Reply WithSession(Request r, Func<Request, ShopState.Session, Reply> action)
        {
            return AccountApi.WithUser(r, u =>
            {
                ShopState state = State(r);
                if (!state.Sessions.TryGetValue(r.Token, out ShopState.Session session))
                    state.Sessions[r.Token] = session = new ShopState.Session();
                foreach (JsonObject order in session.Orders)
                {
                    DateTime created = DateTime.ParseExact((string)order["CreateTime"], ShopState.TimeFormat, CultureInfo.InvariantCulture);
                    if ((int)order["OrderState"] == 0 && DateTime.Now - created > ShopState.PayTime) order["OrderState"] = 4;
                }
                return action(r, session);
            });
        }

        static JsonObject Book(Request r, int id)
        {
            JsonObject book = BookApi.Book(r, id);
            if (book == null) return null;
            return new JsonObject
            {
                ["Id"] = id,
                ["Name"] = book["Name"].DeepClone(),
                ["CategoryId"] = book["CategoryId"].DeepClone(),
                ["CategoryName"] = BookApi.NameOf(r, "categories", book["CategoryId"]),
                ["Semester"] = BookApi.NameOf(r, "semesters", book["SemesterId"]),
                ["Price"] = book["Price"].DeepClone(),
                ["OldPrice"] = book["OldPrice"].DeepClone(),
                ["ShortDescription"] = book["ShortDescription"].DeepClone(),
            };
        }

        static Reply AddCart(Request r, ShopState.Session session)
        {
            JsonObject book = Book(r, r.Int("BookId"));
            if (book == null) return Reply.Fail("课本不存在");
            if (session.Cart.Any(c => (int)c["BookId"] == (int)book["Id"])) return Reply.Fail("课本已在书包中");
            session.Cart.Add(new JsonObject { ["Id"] = State(r).NextCartId++, ["BookId"] = book["Id"].DeepClone(), ["BookInfo"] = book });
            return Reply.Ok(null, "添加成功");
        }

        static Reply CartList(Request r, ShopState.Session session) => Reply.Ok(new JsonArray(session.Cart.Select(c => c.DeepClone()).ToArray()));

        static Reply DeleteCart(Request r, ShopState.Session session)
        {
            List<int> ids = r.Ids("Ids");
            if (ids.Count == 0) return Reply.Fail("请选择要删除的课本");
            session.Cart.RemoveAll(c => ids.Contains((int)c["Id"]));
            return Reply.Ok(null, "删除成功");
        }

        /// <summary>A new unpaid order of the books; its id is the reply's data.</summary>
        static Reply NewOrder(Request r, ShopState.Session session, List<JsonObject> books, string payType = "")
        {
            decimal total = books.Sum(b => (decimal)(double)b["Price"]);
            int id = State(r).NextOrderId++;
            var list = new JsonArray();
            foreach (JsonObject b in books)
                list.Add(new JsonObject { ["BookId"] = b["Id"].DeepClone(), ["Name"] = b["Name"].DeepClone(), ["CategoryName"] = b["CategoryName"].DeepClone(), ["Price"] = b["Price"].DeepClone() });
            session.Orders.Add(new JsonObject
            {
                ["Id"] = id,
                ["OrderNo"] = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + id,
                ["TotalPrice"] = total,
                ["PayPrice"] = 0,
                ["PayType"] = payType,
                ["PayState"] = 0,
                ["OrderState"] = 0,
                ["CreateTime"] = DateTime.Now.ToString(ShopState.TimeFormat, CultureInfo.InvariantCulture),
                ["PayTime"] = "",
                ["Books"] = list,
            });
            return Reply.Ok(id, "下单成功");
        }

        static Reply SubmitOrder(Request r, ShopState.Session session)
        {
            List<int> ids = r.Ids("CartIds");
            var rows = session.Cart.Where(c => ids.Contains((int)c["Id"])).ToList();
            if (rows.Count == 0) return Reply.Fail("购物车ID列表为空");
            session.Cart.RemoveAll(rows.Contains);
            return NewOrder(r, session, rows.Select(c => (JsonObject)c["BookInfo"].DeepClone()).ToList());
        }

        static Reply BuyBook(Request r, ShopState.Session session)
        {
            JsonObject book = Book(r, r.Int("BookId"));
            return book == null ? Reply.Fail("课本不存在") : NewOrder(r, session, new List<JsonObject> { book });
        }

        static JsonObject UnpaidOrder(ShopState.Session session, string id) =>
            session.Orders.FirstOrDefault(o => ShopState.HasId(o, id) && (int)o["OrderState"] == 0);

        /// <summary>The pay string the phone's wallet would take; the order stays unpaid.</summary>
        static Reply Payment(Request r, ShopState.Session session)
        {
            JsonObject order = UnpaidOrder(session, r.Str("OrderId"));
            if (order == null) return Reply.Fail("订单不存在或已失效");
            string payType = r.Str("PayType");
            if (payType != "0" && payType != "1") return Reply.Fail("请选择支付方式");
            order["PayType"] = payType;
            return Reply.Ok("app_id=stand-in&pay_type=" + payType + "&out_trade_no=" + (string)order["OrderNo"] + "&total_amount=" + order["TotalPrice"].ToJsonString());
        }

        static Reply ApplePayPreheat(Request r, ShopState.Session session)
        {
            var books = r.Ids("BookIds").Select(id => Book(r, id)).ToList();
            if (books.Count == 0 || books.Contains(null)) return Reply.Fail("课本不存在");
            NewOrder(r, session, books, "2");
            return Reply.Ok((string)session.Orders.Last()["OrderNo"]);
        }

        static Reply ApplePayAgain(Request r, ShopState.Session session)
        {
            JsonObject order = UnpaidOrder(session, r.Str("OrderId"));
            return order == null ? Reply.Fail("订单不存在或已失效") : Reply.Ok(order["OrderNo"].DeepClone());
        }

        /// <summary>The orders, newest first; an OrderState of "" lists them all.</summary>
        static Reply GetOrders(Request r, ShopState.Session session)
        {
            string state = r.Str("OrderState") ?? "";
            var orders = session.Orders.AsEnumerable().Reverse().Where(o => state == "" || ((int)o["OrderState"]).ToString() == state).ToList();
            return Reply.Ok(r.Page(orders.Select(o => (JsonObject)o.DeepClone()).ToList()));
        }

        static Reply OrderReply(Request r, ShopState.Session session)
        {
            JsonObject order = session.Orders.FirstOrDefault(o => ShopState.HasId(o, r.Str("Id")));
            return order == null ? Reply.Fail("订单不存在") : Reply.Ok(order.DeepClone());
        }

        static Reply DeleteOrders(Request r, ShopState.Session session)
        {
            int removed = session.Orders.RemoveAll(o => ShopState.HasId(o, r.Str("Id")));
            return removed == 0 ? Reply.Fail("订单不存在") : Reply.Ok(null, "删除成功");
        }
    }
}
