// User-centre endpoints of the stand-in server: deleting the account, binding a phone with its SMS
// code, the user type, and the region tree (data.account.json "districts":
// parent id -> its children {id, name}; "100000" holds the provinces).
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    public static class UserApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("User/DeleteUser", r => AccountApi.WithUser(r, u => DeleteUser(r, u)));
            s.Route("User/BindingPhone", r => AccountApi.WithUser(r, u => BindingPhone(r, u)));
            s.Route("User/UpdateUserType", r => AccountApi.WithUser(r, u => UpdateUserType(r, u)));
            s.Route("Common/GetDistrict", GetDistrict);
        }

        /// <summary>
        /// Deletes the logged-in user when the phone is theirs; their tokens stop working. The code
        /// is not checked (the app sends a fixed one and has no SMS step for this).
        /// </summary>
        static Reply DeleteUser(Request r, JsonObject user)
        {
            if (r.Str("Phone") != (string)user["Phone"]) return Reply.Fail("手机号与当前账号不符");
            AccountApi.Users(r).Remove(user);
            var tokens = AccountApi.State(r).Tokens;
            foreach (string token in tokens.Where(t => t.Value == user).Select(t => t.Key).ToList()) tokens[token] = null;
            return Reply.Ok(null, "注销成功");
        }

        static Reply BindingPhone(Request r, JsonObject user)
        {
            string phone = r.Str("Phone");
            if (!AccountApi.CodeMatches(r, phone, r.Str("Code"))) return Reply.Fail("验证码错误");
            if (AccountApi.Users(r).OfType<JsonObject>().Any(u => u != user && (string)u["Phone"] == phone)) return Reply.Fail("该手机号已绑定其他账号");
            AccountApi.State(r).SmsCodes.Remove(phone);
            user["Phone"] = phone;
            return Reply.Ok(null, "绑定成功");
        }

        static Reply UpdateUserType(Request r, JsonObject user)
        {
            int type = r.Int("UserType");
            if (type < 0 || type >= r.Server.Data["userTypes"].AsArray().Count) return Reply.Fail("用户类型不存在");
            user["UserType"] = type;
            return Reply.Ok(null, "修改成功");
        }

        static Reply GetDistrict(Request r)
        {
            JsonNode children = r.Server.Data["districts"][r.Str("ParentId") ?? ""];
            return children == null ? Reply.Fail("没有下级地区") : Reply.Ok(children.DeepClone());
        }
    }
}
