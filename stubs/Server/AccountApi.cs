// Account endpoints of the stand-in server: SMS codes (printed, not sent), login by phone and
// code, activation codes (some bound to a phone), the user's details and their chosen grade.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    public sealed class AccountState
    {
        public readonly Dictionary<string, (string Code, DateTime Sent)> SmsCodes = new Dictionary<string, (string, DateTime)>();
        public readonly Dictionary<string, JsonObject> Tokens = new Dictionary<string, JsonObject>();
        public readonly Random Random = new Random();
    }

    public static class AccountApi
    {
        static readonly TimeSpan CodeLife = TimeSpan.FromMinutes(5);

        public static void Register(ApiServer s)
        {
            s.Route("Common/MobileCode", MobileCode);
            s.Route("Account/CodeLogin", CodeLogin);
            s.Route("Account/GetActivateCode", GetActivateCode);
            s.Route("Account/ActivateLogin", ActivateLogin);
            s.Route("User/GetUserInfo", r => WithUser(r, u => Reply.Ok(UserJson(u, r.Token))));
            s.Route("Initialize/GetInitialize", r => WithUser(r, u => Reply.Ok(new JsonObject { ["GradeId"] = u["GradeId"]?.DeepClone(), ["GradeName"] = u["GradeName"]?.DeepClone() })));
            s.Route("Initialize/InsertInitialize", r => WithUser(r, u =>
            {
                u["GradeId"] = r.Str("GradeId");
                u["GradeName"] = r.Str("GradeName");
                return Reply.Ok();
            }));
        }

        static AccountState State(Request r) => r.Server.GetState<AccountState>("account");

        static JsonArray Users(Request r) => r.Server.Data["users"].AsArray();

        /// <summary>The user the request's token belongs to, or null.</summary>
        public static JsonObject User(Request r)
        {
            State(r).Tokens.TryGetValue(r.Token ?? "", out JsonObject user);
            return user;
        }

        /// <summary>Runs an endpoint that needs a logged-in user; others get code -1.</summary>
        public static Reply WithUser(Request r, Func<JsonObject, Reply> action)
        {
            JsonObject user = User(r);
            return user == null ? Reply.Fail("请先登录", -1) : action(user);
        }

        static JsonObject UserJson(JsonObject user, string token)
        {
            var json = (JsonObject)user.DeepClone();
            json["Token"] = token;
            return json;
        }

        static Reply MobileCode(Request r)
        {
            string phone = r.Str("Phone");
            if (string.IsNullOrEmpty(phone)) return Reply.Fail("手机号不能为空");
            AccountState state = State(r);
            string code = state.Random.Next(0, 1000000).ToString("D6");
            state.SmsCodes[phone] = (code, DateTime.Now);
            r.Server.Log.WriteLine("server: SMS to " + phone + ": " + code);
            return Reply.Ok((int)r.Server.Data["smsCountdown"], "验证码已发送");
        }

        static bool CodeMatches(Request r, string phone, string code)
        {
            return State(r).SmsCodes.TryGetValue(phone ?? "", out var sent) && sent.Code == code && DateTime.Now - sent.Sent < CodeLife;
        }

        static JsonObject FindOrAddUser(Request r, string phone)
        {
            JsonArray users = Users(r);
            JsonObject user = users.OfType<JsonObject>().FirstOrDefault(u => (string)u["Phone"] == phone);
            if (user == null)
            {
                user = new JsonObject
                {
                    ["Id"] = users.Count + 1,
                    ["Phone"] = phone,
                    ["NickName"] = "用户" + phone.Substring(Math.Max(0, phone.Length - 4)),
                    ["GradeId"] = "null",
                    ["GradeName"] = "",
                    ["FreeDay"] = r.Server.Data["newUserFreeDays"]?.DeepClone(),
                    ["IsFree"] = true,
                };
                users.Add(user);
            }
            return user;
        }

        static string NewToken(Request r, JsonObject user)
        {
            string token = Guid.NewGuid().ToString("N");
            State(r).Tokens[token] = user;
            return token;
        }

        static Reply CodeLogin(Request r)
        {
            string phone = r.Str("Phone");
            if (!CodeMatches(r, phone, r.Str("Code"))) return Reply.Fail("验证码错误");
            State(r).SmsCodes.Remove(phone);
            return Reply.Ok(NewToken(r, FindOrAddUser(r, phone)), "登录成功");
        }

        static JsonObject ActivateCode(Request r) =>
            r.Server.Data["activateCodes"].AsArray().OfType<JsonObject>().FirstOrDefault(c => (string)c["Code"] == r.Str("ActivateCode"));

        static Reply GetActivateCode(Request r)
        {
            JsonObject code = ActivateCode(r);
            if (code == null) return Reply.Fail("激活码不存在");
            return Reply.Ok(new JsonObject { ["phone"] = (string)code["Phone"] ?? "" });
        }

        /// <summary>
        /// A code bound to a phone logs that phone in without an SMS code; an unbound code needs the
        /// phone's SMS code and is then bound to it.
        /// </summary>
        static Reply ActivateLogin(Request r)
        {
            JsonObject code = ActivateCode(r);
            if (code == null) return Reply.Fail("激活码不存在");
            string phone = r.Str("Phone");
            string bound = (string)code["Phone"] ?? "";
            if (bound.Length > 0)
            {
                if (bound != phone) return Reply.Fail("激活码已绑定其他手机号");
            }
            else
            {
                if (!CodeMatches(r, phone, r.Str("Code"))) return Reply.Fail("验证码错误");
                State(r).SmsCodes.Remove(phone);
                code["Phone"] = phone;
            }
            return Reply.Ok(NewToken(r, FindOrAddUser(r, phone)), "登录成功");
        }
    }
}
