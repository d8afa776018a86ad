// Card endpoints of the stand-in server (体验卡): each user's cards, from data.cards.json ("cards":
// the phone a card belongs to and the books it may be used on). GetHavingBook lists a card's books
// with whether the user has each: bought in a paid order, or taken with a card. A card is used
// once, on one of its books that the user does not have yet.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    public static class CardApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("DiscountsCard/GetCard", r => AccountApi.WithUser(r, u => Reply.Ok(new JsonArray(Cards(r, u).Select(c => c.DeepClone()).ToArray()))));
            s.Route("DiscountsCard/GetHavingBook", r => WithCard(r, (u, card) =>
                Reply.Ok(new JsonArray(card["Books"].AsArray().Select(id => BookRow(r, u, (int)id)).ToArray()))));
            s.Route("DiscountsCard/UseCard", r => WithCard(r, (u, card) => UseCard(r, u, card)));
        }

        static IEnumerable<JsonObject> Cards(Request r, JsonObject user) =>
            r.Server.Data["cards"].AsArray().OfType<JsonObject>().Where(c => (string)c["Phone"] == (string)user["Phone"]);

        /// <summary>Runs an endpoint on the card the request names, which must be the logged-in user's.</summary>
        static Reply WithCard(Request r, Func<JsonObject, JsonObject, Reply> action) => AccountApi.WithUser(r, u =>
        {
            JsonObject card = Cards(r, u).FirstOrDefault(c => (int)c["Id"] == r.Int("CardId"));
            return card == null ? Reply.Fail("卡券不存在") : action(u, card);
        });

        /// <summary>Whether the user has the book: in a paid order of one of their sessions, or taken with one of their cards.</summary>
        static bool Has(Request r, JsonObject user, int bookId)
        {
            var tokens = AccountApi.State(r).Tokens;
            var paid = r.Server.GetState<ShopState>("shop").Sessions.Where(s => tokens.GetValueOrDefault(s.Key) == user)
                .SelectMany(s => s.Value.Orders).Where(o => (int)o["PayState"] == 1).SelectMany(o => o["Books"].AsArray());
            return paid.Any(b => (int)b["BookId"] == bookId) || Cards(r, user).Any(c => (int?)c["UsedBookId"] == bookId);
        }

        static JsonObject BookRow(Request r, JsonObject user, int id)
        {
            JsonObject book = BookApi.Book(r, id);
            return new JsonObject
            {
                ["BookId"] = id,
                ["BookName"] = book["Name"].DeepClone(),
                ["CategoryId"] = book["CategoryId"].DeepClone(),
                ["CategoryName"] = BookApi.NameOf(r, "categories", book["CategoryId"]),
                ["HavingBook"] = Has(r, user, id),
            };
        }

        static Reply UseCard(Request r, JsonObject user, JsonObject card)
        {
            int id = r.Int("BookId");
            if (card["UsedBookId"] != null) return Reply.Fail("卡券已使用");
            if (!card["Books"].AsArray().Any(b => (int)b == id)) return Reply.Fail("该卡券不能用于此课本");
            if (Has(r, user, id)) return Reply.Fail("您已拥有此课本");
            card["UsedBookId"] = id;
            return Reply.Ok(null, "使用成功");
        }
    }
}
