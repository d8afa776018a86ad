/*
 * Tests the phone login, activation codes, logout, trial tips, token restarts and PostMgr error
 * handling by driving the app through World and checking the in-process server's state. World
 * drives the app by scene path: it boots it, types and clicks, and waits. AccountSteps holds those
 * paths and the shared login steps. OpenSmsLogin boots the app and opens the SMS panel,
 * RequestCode waits until the server has recorded a code, and LogIn chains both and waits for the
 * home page. Tests check UI texts, the user-info manager's login status and the token kept by the
 * XML info manager. Several tests read World.Server only for its side effect, before World.Boot.
 */
using System.Linq;
using StandIn;
using StandIn.Server;
using UnityEngine.UI;
using Xunit;

/// <summary>Steps of the login jobs, shared with the user-centre tests.</summary>
static class AccountSteps
{
    /// <summary>
    /// Register and Activate end in a slash so that child names are appended directly; Login and
    /// Home do not, so callers add "/" themselves.
    /// </summary>
    public const string Mid = "GameManager/UIRoot/Mid/";
    public const string Login = Mid + "LoginPlane";
    public const string Register = Mid + "RegisterPanel/View/";
    public const string Activate = Mid + "ActivatePanel/";
    public const string Home = "GameManager/UIRoot/Bot/HomePanel";
    public const string Top = "GameManager/UIRoot/Top2/";
    public const string Tab = "GameManager/UIRoot/DontDestroy/TabPanel/";

    /// <summary>
    /// Server-side account state under the key "account"; the tests use its SmsCodes dictionary,
    /// keyed by phone, and its Tokens collection.
    /// </summary>
    public static AccountState Server => World.Server.GetState<AccountState>("account");

    /// <summary>
    /// Both the SMS and the activation panels put their messages in this one tip text, so tests
    /// compare it with exact strings.
    /// </summary>
    public static string RegTip => World.Text("GameManager/UIRoot/Top2/RegTips/Content/Text");

    /// <summary>Boots, opens the login choice (event 203 with 0) and opens the SMS login.</summary>
    public static void OpenSmsLogin()
    {
        // Discarded read, kept only for its side effect ahead of Boot.
        _ = World.Server;
        World.Boot();
        // Raised directly through the event manager rather than reached by clicks.
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.APP_GOTOLOGIN, 0);
        World.Input("click " + Login + "/Login");
    }

    /// <summary>Asks for the SMS code of a phone on the open login panel and waits until it is sent.</summary>
    public static string RequestCode(string phone)
    {
        // Dropping any code left from an earlier step means the wait below passes only for a code
        // sent by this request.
        Server.SmsCodes.Remove(phone);
        World.Input("type " + Register + "PhoneView/Phone " + phone);
        World.Input("click " + Register + "PhoneView/Agree");
        World.Input("click " + Register + "PhoneView/Next");
        // Until reports whether the condition came true in time; the assert fails the step if no
        // code is recorded.
        Assert.True(World.Until(() => Server.SmsCodes.ContainsKey(phone)));
        // The code is read from the server's state, as the test receives no real SMS.
        return Server.SmsCodes[phone].Code;
    }

    /// <summary>Logs in from the start with a phone and its SMS code, up to the home page.</summary>
    public static void LogIn(string phone)
    {
        OpenSmsLogin();
        string code = RequestCode(phone);
        World.Input("type " + Register + "CodeView/Code " + code);
        World.Input("click " + Register + "CodeView/Login");
        // A login counts as finished only when the home panel is shown.
        Assert.True(World.Until(() => World.Shown(Home)));
    }
}

public class AccountTests
{
    [Fact]
    public void LoggingInWithPhoneAndSmsCodeSavesTheTokenAndOpensTheHomePage()
    {
        _ = World.Server;
        World.Boot();
        // Getting past the guide lets the test reach the login panel by clicking instead of
        // raising the event.
        World.PassGuide();
        World.Input("click " + AccountSteps.Login + "/Login");

        string code = AccountSteps.RequestCode("13800000001");
        // The masked number keeps the first three and last four digits: 13800000001 shows as "138
        // **** 0001".
        Assert.Equal("138 **** 0001", World.Text(AccountSteps.Register + "CodeView/PhoneNumber"));
        World.Input("type " + AccountSteps.Register + "CodeView/Code " + code);
        // For a six-character code such as "123456", Substring(5) is "6", the character the sixth
        // box must show.
        Assert.Equal(code.Substring(5), World.Text(AccountSteps.Register + "CodeView/Code/Boxes/Box6/Text"));
        World.Input("click " + AccountSteps.Register + "CodeView/Login");

        Assert.True(World.Until(() => World.Shown(AccountSteps.Home)));
        Assert.True(CUserInfoManager.instance.m_LoginStatus);
        Assert.False(World.Shown(AccountSteps.Mid + "RegisterPanel"));
        Assert.False(World.Shown(AccountSteps.Login));
        // The token kept on disk must equal the session's token, so a later start can reuse it.
        Assert.Equal(CUserInfoManager.instance.m_UserInfo.m_Token, CXMLInfoManager.instance.GetSavedToken());
        // The user name arrives with a later request, so it is waited for and not read at once.
        Assert.True(World.Until(() => CUserInfoManager.instance.m_UserInfo.StrUserName == "小明"));
    }

    [Fact]
    public void TheSmsLoginRefusesABadPhoneAnUnagreedServiceAndAWrongCode()
    {
        AccountSteps.OpenSmsLogin();
        // The first Agree click turns the agreement on, so this attempt is refused only for the
        // phone number.
        World.Input("type " + AccountSteps.Register + "PhoneView/Phone 12345678901");
        World.Input("click " + AccountSteps.Register + "PhoneView/Agree");
        World.Input("click " + AccountSteps.Register + "PhoneView/Next");
        Assert.Equal("请输入正确的手机号", AccountSteps.RegTip);

        World.Input("type " + AccountSteps.Register + "PhoneView/Phone 13800000002");
        // This second Agree click turns the agreement off again, so the next attempt is refused
        // for the unagreed service.
        World.Input("click " + AccountSteps.Register + "PhoneView/Agree");
        World.Input("click " + AccountSteps.Register + "PhoneView/Next");
        World.Wait(0.5f);
        Assert.Equal("请同意我们的服务协议！", AccountSteps.RegTip);
        // No code may reach the server for a refused attempt.
        Assert.False(AccountSteps.Server.SmsCodes.ContainsKey("13800000002"));
        Assert.True(World.Shown(AccountSteps.Register + "PhoneView"));

        // RequestCode clicks Agree once more, turning the agreement back on.
        string code = AccountSteps.RequestCode("13800000002");
        // Types a code that is sure to be wrong: "111111" if the real code is "000000", otherwise
        // "000000".
        World.Input("type " + AccountSteps.Register + "CodeView/Code " + (code == "000000" ? "111111" : "000000"));
        World.Input("click " + AccountSteps.Register + "CodeView/Login");
        Assert.True(World.Until(() => AccountSteps.RegTip == "验证码错误"));
        Assert.True(World.Shown(AccountSteps.Register + "CodeView"));
        Assert.False(CUserInfoManager.instance.m_LoginStatus);
        // A failed login keeps no token: the saved value stays the empty string.
        Assert.Equal("", CXMLInfoManager.instance.GetSavedToken());
    }

    [Fact]
    public void AfterTheCountdownResendAsksForOneCodeAndCountsDownOnce()
    {
        const string Resend = AccountSteps.Register + "CodeView/Resend";
        AccountSteps.OpenSmsLogin();
        AccountSteps.RequestCode("13900000205");
        // The first countdown ends when the label shows the plain resend text.
        Assert.True(World.Until(() => World.Text(Resend) == "重新发送验证码"));
        // Two more seconds with the same text show that no second countdown started by itself.
        World.Wait(2);
        Assert.Equal("重新发送验证码", World.Text(Resend));

        World.Input("click " + Resend);
        Assert.True(World.Until(() => World.Text(Resend) == "重新发送验证码(60s)"));
        World.Wait(10.5f);
        // "重新发送验证码(49s)" split on '(' and 's' gives "49" at index 1. Ten and a half seconds after
        // 60, only one countdown leaves 49 or 50; two at once would count down faster.
        Assert.InRange(int.Parse(World.Text(Resend).Split('(', 's')[1]), 49, 50);
    }

    [Fact]
    public void AnActivationCodeBoundToAPhoneFillsAndLocksThePhoneAndLogsIn()
    {
        AccountSteps.OpenSmsLogin();
        World.Input("click " + AccountSteps.Register + "PhoneView/Activate");
        World.Input("type " + AccountSteps.Activate + "ActivateNum ACT-BOUND-0001");
        // A code bound to a phone fills the phone field from the server's answer and needs no SMS
        // code, so that row stays hidden.
        Assert.True(World.Until(() => World.Find(AccountSteps.Activate + "Phone").GetComponent<InputField>().text == "13800000001"));
        Assert.False(World.Shown(AccountSteps.Activate + "SmsCode"));

        // Typing another number must leave the filled phone as it was.
        World.Input("type " + AccountSteps.Activate + "Phone 13900000000");
        Assert.Equal("13800000001", World.Find(AccountSteps.Activate + "Phone").GetComponent<InputField>().text);
        World.Input("click " + AccountSteps.Activate + "Login");

        Assert.True(World.Until(() => World.Shown(AccountSteps.Home)));
        Assert.False(World.Shown(AccountSteps.Mid + "ActivatePanel"));
        Assert.True(CUserInfoManager.instance.m_LoginStatus);
        Assert.Equal(CUserInfoManager.instance.m_UserInfo.m_Token, CXMLInfoManager.instance.GetSavedToken());
    }

    [Fact]
    public void AnUnboundActivationCodeNeedsTheSmsCodeAndAnUnknownOneIsRefused()
    {
        AccountSteps.OpenSmsLogin();
        World.Input("click " + AccountSteps.Register + "PhoneView/Activate");
        World.Input("type " + AccountSteps.Activate + "ActivateNum ACT-NONE-0000");
        // The panel shows the message as JSON text, in its quotes.
        Assert.True(World.Until(() => AccountSteps.RegTip == "\"激活码不存在\""));
        // While the activation code is unknown, asking for an SMS code only shows a tip and sends
        // nothing.
        World.Input("type " + AccountSteps.Activate + "Phone 13900000003");
        World.Input("click " + AccountSteps.Activate + "SmsCode/SendCode");
        Assert.Equal("请输入正确的激活码", World.Tip);

        World.Input("type " + AccountSteps.Activate + "ActivateNum ACT-FREE-0002");
        // getActivateBool turns true once the server accepts the unbound code; only then is the
        // SMS row shown.
        Assert.True(World.Until(() => World.Find(AccountSteps.Mid + "ActivatePanel").GetComponent<ActivatePanel>().getActivateBool));
        Assert.True(World.Shown(AccountSteps.Activate + "SmsCode"));
        // Logging in with no SMS code entered gets the wrong-code tip.
        World.Input("click " + AccountSteps.Activate + "Login");
        Assert.True(World.Until(() => AccountSteps.RegTip == "验证码错误"));

        World.Input("click " + AccountSteps.Activate + "SmsCode/SendCode");
        Assert.True(World.Until(() => AccountSteps.Server.SmsCodes.ContainsKey("13900000003")));
        World.Input("type " + AccountSteps.Activate + "SmsCode/Code " + AccountSteps.Server.SmsCodes["13900000003"].Code);
        World.Input("click " + AccountSteps.Activate + "Login");

        Assert.True(World.Until(() => World.Shown(AccountSteps.Home)));
        // The server's activation code list now binds the used code to the phone that logged in
        // with it.
        Assert.Equal("13900000003", World.Server.Data["activateCodes"].AsArray().First(c => (string)c["Code"] == "ACT-FREE-0002")["Phone"].ToString());
    }

    [Fact]
    public void LoggingOutFromTheHomePageOrWithEscapeForgetsTheTokenAndShowsTheLoginChoice()
    {
        // Logout is tested both ways, through the Exit button and then the Escape key, each after
        // a fresh login.
        AccountSteps.LogIn("13800000001");
        World.Input("click " + AccountSteps.Home + "/Top/Exit");
        // A short wait lets the logout finish before the checks.
        World.Wait(0.1f);
        Assert.True(World.Shown(AccountSteps.Login));
        Assert.False(World.Shown(AccountSteps.Home));
        Assert.False(CUserInfoManager.instance.m_LoginStatus);
        Assert.Equal("", CXMLInfoManager.instance.GetSavedToken());

        AccountSteps.LogIn("13800000001");
        World.Input("key Escape");
        World.Wait(0.1f);
        Assert.True(World.Shown(AccountSteps.Login));
        Assert.False(World.Shown(AccountSteps.Home));
        // After Escape the session token is also emptied, not just the saved one.
        Assert.True(string.IsNullOrEmpty(CUserInfoManager.instance.m_UserInfo.m_Token));
        Assert.Equal("", CXMLInfoManager.instance.GetSavedToken());
    }

    [Fact]
    public void AFirstLoginShowsTheNewUsersTrialTip()
    {
        // A phone that has not logged in before gets a new user and the seven-day trial tip.
        AccountSteps.LogIn("13900000203");
        Assert.Equal("1.新用户注册以后默认为试用用户，期限为7天。", World.Text(AccountSteps.Top + "FreeDayTipPanel/Bg/First/Days"));
        Assert.Equal("试用剩余7天", World.Text(AccountSteps.Tab + "FreeDayTip/Text"));
    }

    [Fact]
    public void AnEndedTrialShowsTheEndedTipAndOneWithDaysLeftShowsNone()
    {
        AccountSteps.LogIn("13800000002");
        // An ended trial shows the FreeOut part of the tip panel, and the server marks the user as
        // no longer free.
        Assert.True(World.Shown(AccountSteps.Top + "FreeDayTipPanel/Bg/FreeOut"));
        Assert.False((bool)World.User("13800000002")["IsFree"]);
        Assert.False(World.Shown(AccountSteps.Tab + "FreeDayTip"));

        AccountSteps.LogIn("13800000001");
        // The wait gives the tip panel time to appear, so its absence is meaningful.
        World.Wait(0.5f);
        Assert.False(World.Shown(AccountSteps.Top + "FreeDayTipPanel"));
        Assert.Equal("试用剩余3天", World.Text(AccountSteps.Tab + "FreeDayTip/Text"));
    }

    [Fact]
    public void ARestartWithASavedTokenLogsInAndARefusedTokenIsForgotten()
    {
        AccountSteps.LogIn("13900000204");
        // The saved token holds the user's trial end as text, which the later Replace relies on.
        string token = CXMLInfoManager.instance.GetSavedToken(), until = (string)World.User("13900000204")["FreeUntil"];
        // The server restarts: it forgets the token and the user that the login made.
        AccountSteps.Server.Tokens.Remove(token);
        World.Server.Data["users"].AsArray().Remove(World.User("13900000204"));

        // The restart boots with the saved token alone. The login must succeed and make the user
        // again with the trial end taken from the token.
        World.Boot(restart: true);
        Assert.True(World.Until(() => World.Shown(AccountSteps.Home)));
        Assert.True(CUserInfoManager.instance.m_LoginStatus);
        Assert.False(World.Shown(AccountSteps.Login));
        Assert.Equal("13900000204", CUserInfoManager.instance.m_UserInfo.StrPhoneNumber);
        Assert.Equal(until, (string)World.User("13900000204")["FreeUntil"]);

        // A token whose trial end was moved on is refused.
        CXMLInfoManager.instance.UpdateTokenXMLInfo(token.Replace(until, "2099-01-01T00:00:00"));
        // This boot uses a token whose trial end was changed.
        World.Boot(restart: true);
        Assert.True(World.Until(() => World.Shown(AccountSteps.Login)));
        World.Wait(0.5f);
        Assert.False(World.Shown(AccountSteps.Home));
        // A refused token is cleared from storage as well as the session.
        Assert.Equal("", CXMLInfoManager.instance.GetSavedToken());
    }

    [Fact]
    public void PostMgrHandsOnTheServersAnswerAndNullWhenTheServerCannotBeReached()
    {
        _ = World.Server;
        World.Boot();
        // World.Call turns the callback into a returned reply; with no login, the server answers
        // code "-1".
        LitJson.JsonData reply = World.Call(cb => Singleton<PostMgr>.GetInst().GetUserInfo(cb));
        Assert.Equal("-1", reply.TryParse("code"));
        Assert.Equal("请先登录", reply.TryParse("message"));

        bool called = false;
        // Sends every host to port 1 on localhost, where nothing answers. The finally block points
        // them back at the test server so later tests still reach it.
        Hosts.Set("*=127.0.0.1:1");
        try
        {
            Singleton<PostMgr>.GetInst().GetUserInfo(json => { called = true; reply = json; });
            Assert.True(World.Until(() => called));
        }
        finally
        {
            Hosts.Set("*=127.0.0.1:" + World.Server.Port);
        }
        // When the server cannot be reached, the callback still runs, but with null.
        Assert.Null(reply);
        // PostMgr logs the failed request with its address.
        Assert.Contains("PostMgr http://openapi.mindgame-learning.example/User/GetUserInfo", World.Log.ToString());
    }
}
