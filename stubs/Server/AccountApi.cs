// Account endpoints of the stand-in server: SMS codes (printed, not sent), login by phone and
// code, activation codes (some bound to a phone), the user's details and their chosen grade.
// A token names its user's phone and trial end and is signed, so a token saved by the app still
// holds after the server restarts: a user that a login made is made again from it. A user with a
// trial end (FreeUntil) has the days left to it as FreeDay, negative once it has passed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    public sealed class AccountState
    {
        public readonly Dictionary<string, (string Code, DateTime Sent)> SmsCodes = new Dictionary<string, (string, DateTime)>();
        public readonly Dictionary<string, JsonObject> Tokens = new Dictionary<string, JsonObject>();
        public readonly Random Random = new Random();
        /// <summary>The id the next new user gets; ids are never given twice in a run.</summary>
        public int NextUserId;
    }

    public static class AccountApi
    {
        static readonly TimeSpan CodeLife = TimeSpan.FromMinutes(5);
        static readonly byte[] TokenKey = Encoding.UTF8.GetBytes("stand-in server token key");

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
            s.Route("User/SetUserFreeOut", r => WithUser(r, u =>
            {
                u["IsFree"] = false;
                return Reply.Ok();
            }));
        }

        internal static AccountState State(Request r) => r.Server.GetState<AccountState>("account");

        internal static JsonArray Users(Request r) => r.Server.Data["users"].AsArray();

        static string Sign(string text) =>
            Convert.ToHexString(HMACSHA256.HashData(TokenKey, Encoding.UTF8.GetBytes(text))).Substring(0, 16).ToLowerInvariant();

        /// <summary>The user the request's token belongs to, or null.</summary>
        public static JsonObject User(Request r)
        {
            string token = r.Token ?? "";
            if (State(r).Tokens.TryGetValue(token, out JsonObject user)) return user;
            // A token this server did not give out in this run: "<phone>.<trial end>.<signature>".
            string[] parts = token.Split('.');
            if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2]) return null;
            return State(r).Tokens[token] = FindOrAddUser(r, parts[0], parts[1]);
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
            if (user["FreeUntil"] != null) json["FreeDay"] = (DateTime.Parse((string)user["FreeUntil"], CultureInfo.InvariantCulture) - DateTime.Now).TotalDays;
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

        internal static bool CodeMatches(Request r, string phone, string code)
        {
            return State(r).SmsCodes.TryGetValue(phone ?? "", out var sent) && sent.Code == code && DateTime.Now - sent.Sent < CodeLife;
        }

        /// <summary>Whether the phone's SMS code matches; a matching code is used up.</summary>
        static bool ConsumeCode(Request r, string phone, string code)
        {
            if (!CodeMatches(r, phone, code)) return false;
            State(r).SmsCodes.Remove(phone);
            return true;
        }

        static JsonObject FindOrAddUser(Request r, string phone, string freeUntil = null)
        {
            JsonArray users = Users(r);
            JsonObject user = users.OfType<JsonObject>().FirstOrDefault(u => (string)u["Phone"] == phone);
            if (user == null)
            {
                AccountState state = State(r);
                if (state.NextUserId == 0) state.NextUserId = users.OfType<JsonObject>().Select(u => (int)u["Id"]).DefaultIfEmpty(0).Max() + 1;
                user = new JsonObject
                {
                    ["Id"] = state.NextUserId++,
                    ["Phone"] = phone,
                    ["NickName"] = "用户" + phone.Substring(Math.Max(0, phone.Length - 4)),
                    ["GradeId"] = "null",
                    ["GradeName"] = "",
                    ["FreeUntil"] = string.IsNullOrEmpty(freeUntil) ? DateTime.Now.AddDays((double)r.Server.Data["newUserFreeDays"]).ToString("s") : freeUntil,
                    ["IsFree"] = true,
                };
                users.Add(user);
            }
            return user;
        }

        static string NewToken(Request r, JsonObject user)
        {
            string body = user["Phone"] + "." + user["FreeUntil"];
            string token = body + "." + Sign(body);
            State(r).Tokens[token] = user;
            return token;
        }

        static Reply CodeLogin(Request r)
        {
            string phone = r.Str("Phone");
            if (!ConsumeCode(r, phone, r.Str("Code"))) return Reply.Fail("验证码错误");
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
                if (!ConsumeCode(r, phone, r.Str("Code"))) return Reply.Fail("验证码错误");
                code["Phone"] = phone;
            }
            return Reply.Ok(NewToken(r, FindOrAddUser(r, phone)), "登录成功");
        }
    }
}
