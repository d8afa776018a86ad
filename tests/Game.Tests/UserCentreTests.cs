using System;
using System.Linq;
using StandIn;
using UnityEngine.UI;
using Xunit;

public class UserCentreTests
{
    const string Bot = "GameManager/UIRoot/Bot/";
    const string User = Bot + "UserPanel/";
    const string Security = Bot + "UserPanel_AccountSecurityPlanel/";
    const string Personal = Bot + "UserPanel_AccountSecurityPlanel_PersonalInformationAuthentication/";
    const string Picker = Personal + "DistrictView/";
    const string Tab = "GameManager/UIRoot/DontDestroy/TabPanel";

    /// <summary>Logs in and opens the user centre from the My tab.</summary>
    static void OpenUserCentre(string phone)
    {
        AccountSteps.LogIn(phone);
        World.Input("click " + Tab + "/Tabs/My");
    }

    /// <summary>Opens the region picker of 13800000001's personal information, at 北京市 市辖区 东城区.</summary>
    static void OpenRegionPicker()
    {
        OpenUserCentre("13800000001");
        World.Input("click " + User + "Menu/AccountSecurity");
        World.Input("click " + Security + "PersonalInformation");
        World.Input("click " + Personal + "Address/Choose");
        Assert.True(World.Until(() => Centre("Aera") == "东城区"));
    }

    /// <summary>The centre row of a region wheel.</summary>
    static string Centre(string wheel) => World.Find(Picker + wheel + "/Items").transform.GetChild(3).GetComponent<Text>().text;

    [Fact]
    public void TheUserCentreOpensFromTheMyTab()
    {
        OpenUserCentre("13800000001");

        Assert.True(World.Shown(Bot + "UserPanel"));
        Assert.False(World.Shown(AccountSteps.Home));
        Assert.True(World.Shown(Tab));
        World.Input("click " + User + "Menu/AccountSecurity");
        Assert.True(World.Shown(Security + "PhoneCertification"));
        World.Input("click " + Security + "Back");
        Assert.True(World.Shown(Bot + "UserPanel"));
    }

    [Fact]
    public void DeletingTheAccountShowsTheSuccessDialogAndTheServerForgetsTheUser()
    {
        OpenUserCentre("13700000001");
        Assert.True(World.Until(() => CUserInfoManager.instance.m_UserInfo.StrPhoneNumber == "13700000001"));
        World.Input("click " + User + "Menu/AccountSecurity");
        World.Input("click " + Security + "Logout");
        const string logout = Bot + "UserPanel_AccountSecurityPlanel_Logout/";
        Assert.False(World.Shown(logout + "ConfirmSuccess"));
        World.Input("click " + logout + "SendInfo");

        Assert.True(World.Until(() => World.Shown(logout + "ConfirmSuccess")));
        Assert.Null(World.User("13700000001"));
        World.Input("click " + logout + "ConfirmSuccess/OK");
        Assert.True(World.Shown(Security + "Logout"));

        // Asked again, the server no longer knows the account: the failure dialog shows.
        World.Input("click " + Security + "Logout");
        World.Input("click " + logout + "SendInfo");
        Assert.True(World.Until(() => World.Shown(logout + "ConfirmFail")));
    }

    [Fact]
    public void BindingAPhoneNeedsAGoodNumberAndItsSmsCode()
    {
        OpenUserCentre("13700000002");
        World.Input("click " + User + "Menu/AccountSecurity");
        World.Input("click " + Security + "PhoneCertification");
        const string bind = Bot + "UserPanel_AccountSecurityPlanel_SecurityCertification/";
        World.Input("click " + bind + "SendSMS");
        Assert.Equal("请输入手机号", AccountSteps.RegTip);
        World.Input("type " + bind + "Phone 1370000000");
        World.Input("click " + bind + "SendSMS");
        Assert.Equal("请输入正确的手机号", AccountSteps.RegTip);

        World.Input("type " + bind + "Phone 13700000003");
        World.Input("click " + bind + "SendSMS");
        Assert.True(World.Until(() => AccountSteps.RegTip == "已发送验证码"));
        Assert.False(World.Find(bind + "SendSMS").GetComponent<Button>().interactable);
        string code = AccountSteps.Server.SmsCodes["13700000003"].Code;
        World.Input("type " + bind + "Code " + (code == "000000" ? "111111" : "000000"));
        World.Input("click " + bind + "Confirm");
        Assert.True(World.Until(() => World.Tip == "验证码错误"));

        World.Input("type " + bind + "Code " + code);
        World.Input("click " + bind + "Confirm");
        Assert.True(World.Until(() => World.Tip == "绑定成功"));
        Assert.NotNull(World.User("13700000003"));
        Assert.Null(World.User("13700000002"));
    }

    [Fact]
    public void ChoosingAUserTypeSendsItsIndex()
    {
        OpenUserCentre("13800000001");
        World.Input("click " + User + "UserType");
        World.Input("click \"" + User + "UserType/Dropdown List/Item 2: 家长\"");

        Assert.True(World.Until(() => World.Tip == "修改成功！"));
        Assert.Equal("家长", World.Text(User + "UserType/Label"));
        Assert.False(World.Shown(User + "UserType/Dropdown List"));
        Assert.Equal(2, (int)World.User("13800000001")["UserType"]);
    }

    [Fact]
    public void TheIdCardPhotosAreTakenFrontAndBackAsJpegs()
    {
        OpenUserCentre("13800000001");
        World.Input("click " + User + "Menu/AccountSecurity");
        World.Input("click " + Security + "PersonalInformation");
        const string camera = Bot + "UserPanel_Camera/";

        World.Input("click " + Personal + "IDCardFront");
        World.Wait(0.2f);
        Assert.False(World.Shown(camera + "TakeBack"));
        World.Input("click " + camera + "TakeFront");
        World.Input("click " + camera + "Exit");
        World.Input("click " + Personal + "IDCardBack");
        Assert.False(World.Shown(camera + "TakeFront"));
        World.Input("click " + camera + "TakeBack");

        CUserInfo user = CUserInfoManager.instance.m_UserInfo;
        foreach (string photo in new[] { user.m_idCard01, user.m_idCard02 })
        {
            byte[] jpeg = Convert.FromBase64String(photo);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
        }
    }

    [Fact]
    public void PickingAProvinceCityAndDistrictFillsTheAddress()
    {
        OpenRegionPicker();
        Assert.Equal(3, World.Find(Picker + "ProvinceList/Content").transform.childCount);

        World.Input("drag " + Picker + "Province " + Picker + "Province/Up");
        Assert.True(World.Until(() => Centre("Aera") == "上城区"));
        Assert.Equal("浙江省", Centre("Province"));
        Assert.Equal("杭州市", Centre("City"));
        World.Input("drag " + Picker + "City " + Picker + "City/Up");
        Assert.True(World.Until(() => Centre("Aera") == "海曙区"));
        World.Input("click " + Picker + "OK");

        Assert.False(World.Shown(Picker));
        Assert.Equal("浙江省 宁波市 海曙区", World.Text(Personal + "Address/District"));
        Assert.False(World.Shown(Personal + "Address/Placeholder"));
    }

    [Fact]
    public void TheRegionWheelsStopAtTheEndsOfTheirLists()
    {
        OpenRegionPicker();

        World.Input("drag " + Picker + "Province " + Picker + "Province/Down");
        Assert.Equal("北京市", Centre("Province"));
        for (int i = 0; i < 3; i++)
        {
            World.Input("drag " + Picker + "Province " + Picker + "Province/Up");
        }
        Assert.Equal("广东省", Centre("Province"));
        Assert.True(World.Until(() => Centre("Aera") == "越秀区"));
        World.Input("drag " + Picker + "Aera " + Picker + "Aera/Up");
        World.Input("drag " + Picker + "Aera " + Picker + "Aera/Up");
        Assert.Equal("天河区", Centre("Aera"));
        World.Input("drag " + Picker + "Aera " + Picker + "Aera/Down");
        World.Input("drag " + Picker + "Aera " + Picker + "Aera/Down");
        Assert.Equal("越秀区", Centre("Aera"));
    }

    [Fact]
    public void AWheelTappedAfterAShortDragOrAFailedCityListStillLoadsTheLevelBelow()
    {
        OpenRegionPicker();
        World.Input("drag " + Picker + "Province " + Picker + "Province/Up");
        Assert.True(World.Until(() => Centre("Aera") == "上城区"));
        World.Input("drag " + Picker + "Aera " + Picker + "Aera/Up");
        Assert.Equal("西湖区", Centre("Aera"));

        // A drag shorter than a row moves no wheel, and the tap after it asks for the level below.
        World.Input("drag " + Picker + "City " + Picker + "City/Items");
        World.Input("click " + Picker + "City");
        Assert.True(World.Until(() => Centre("Aera") == "上城区"));
        World.Input("drag " + Picker + "City " + Picker + "City/Up");
        Assert.True(World.Until(() => Centre("Aera") == "海曙区"));
        World.Input("drag " + Picker + "Province " + Picker + "Province/Items");
        World.Input("click " + Picker + "Province");
        Assert.True(World.Until(() => Centre("City") == "杭州市" && Centre("Aera") == "上城区"));

        // A city list that does not come keeps the wheel's last list, and a tap loads from it.
        World.Input("net off");
        World.Input("drag " + Picker + "Province " + Picker + "Province/Up");
        Assert.True(World.Until(() => World.Log.ToString().Contains("Common/GetDistrict: ")));
        World.Input("net on");
        Assert.Equal("", Centre("Aera"));
        World.Input("click " + Picker + "City");
        Assert.True(World.Until(() => Centre("Aera") == "上城区"));
    }

    [Fact]
    public void ACardFromMyCardsTakesTheChosenBook()
    {
        OpenUserCentre("13800000001");
        World.Input("click " + User + "Menu/Card");
        const string books = Bot + "CardPanel/CardDetialPanel/Books/";
        Assert.True(World.Until(() => World.Text(Bot + "CardPanel/Cards/Card/Text") == "理科体验卡"));
        World.Input("click " + Bot + "CardPanel/Cards/Card");
        Assert.True(World.Until(() => World.Shown(books + "CardBookItem/Pick#3")));

        // With no book chosen nothing is sent.
        World.Input("click " + Bot + "CardPanel/CardDetialPanel/Use");
        Assert.Equal("请选择课本！", World.Tip);
        World.Input("click " + books + "CardBookItem/Pick#2");
        World.Input("click " + Bot + "CardPanel/CardDetialPanel/Use");
        Assert.True(World.Until(() => World.Shown(books + "CardBookItem/Owned")));
        Assert.Equal("科学（三年级下册）", World.Find(books + "CardBookItem/Owned").transform.parent.Find("Name").GetComponent<Text>().text);
        Assert.Equal(5, (int)World.Server.Data["cards"][0]["UsedBookId"]);
    }

    [Fact]
    public void LoggingOutFromTheUserCentreAsksFirst()
    {
        OpenUserCentre("13800000001");
        World.Input("click " + User + "ExitLogin");
        Assert.True(World.Shown(User + "SureMessage"));
        Assert.False(World.Shown(Tab));
        World.Input("click " + User + "SureMessage/Cancel");
        Assert.False(World.Shown(User + "SureMessage"));
        Assert.True(World.Shown(Tab));

        World.Input("click " + User + "ExitLogin");
        World.Input("click " + User + "SureMessage/Confirm");
        Assert.True(World.Shown(AccountSteps.Login));
        Assert.False(World.Shown(Bot + "UserPanel"));
        Assert.False(World.Shown(Tab));
        Assert.False(CUserInfoManager.instance.m_LoginStatus);
        Assert.Equal("", CXMLInfoManager.instance.GetSavedToken());
    }

    [Fact]
    public void TheAndroidCallsReachTheActivity()
    {
        AndroidActivity.Answers["GetToken"] = "host-token";
        AndroidActivity.Answers["GetClient"] = "device-1";
        AndroidActivity.Answers["SetPlatformType"] = "android";
        PostMgr post = Singleton<PostMgr>.GetInst();
        string client = post.DeviceUniqueIdentifier, platform = post.GetPlatformType;
        try
        {
            OpenUserCentre("13800000001");
            string token = CUserInfoManager.instance.m_UserInfo.m_Token;
            AndroidActivity.Calls.Clear();
            World.Input("click " + User + "Menu/Message");
            Assert.Equal("Switch", AndroidActivity.Calls.Single().Name);
            Assert.Equal(new object[] { token }, AndroidActivity.Calls.Single().Args);
            Assert.Contains("android: Switch(" + token + ")", World.Log.ToString());

            World.Input("android GameManager SetToken");
            World.Input("android GameManager GetCurrBookID 12");
            World.Input("android GameManager OpenKPoint 7");
            World.Wait(1.1f);

            Assert.Equal(new[] { "Switch", "GetToken", "GetClient", "SetPlatformType" }, AndroidActivity.Calls.Select(c => c.Name));
            Assert.Equal("host-token", CUserInfoManager.instance.m_UserInfo.m_Token);
            Assert.Equal("device-1", post.DeviceUniqueIdentifier);
            Assert.Equal("android", post.GetPlatformType);
            Assert.Equal(12, CUserInfoManager.instance.m_CurrBID);
            Assert.Equal(7, CUserInfoManager.instance.m_CurrKID);
        }
        finally
        {
            AndroidActivity.Answers.Clear();
            post.DeviceUniqueIdentifier = client;
            post.GetPlatformType = platform;
        }
    }
}
