/*
 * Drives the first screens through World. The start guide is paged by swipes and is not shown
 * again on a later boot once it has been finished. Skipping login lands on the home page as a
 * guest, and with the network off both login choices only show a tip. UIMgr's panel stack pushes,
 * goes back and releases, and its windows open and close. World.Boot(restart: true) boots again on
 * top of what the earlier boot stored, which is how the guide is checked as already seen.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FirstScreenTests
{
    const string Guide = "GameManager/UIRoot/Mid/GuideScrollView";
    const string Login = "GameManager/UIRoot/Mid/LoginPlane";

    [Fact]
    public void TheGuidePagesToItsStartButtonAndIsSkippedOnceSeen()
    {
        World.Boot();
        Assert.False(World.Shown(Guide + "/Content/Page3/Start"));

        World.SwipeGuide();
        // After one swipe currentPage reads 2, yet Page3's start button stays hidden; it is
        // clicked only after a second swipe.
        Assert.Equal(2, World.Find(Guide).GetComponent<UIStartGuide>().currentPage);
        Assert.False(World.Shown(Guide + "/Content/Page3/Start"));
        World.SwipeGuide();
        World.Input("click " + Guide + "/Content/Page3/Start");

        Assert.True(World.Shown(Login));
        // The login panel shows at once, but the guide is expected to go away only after a short
        // wait, so it is checked after 0.1 s.
        World.Wait(0.1f);
        Assert.False(World.Shown(Guide));

        World.Boot(restart: true);
        World.Wait(0.1f);
        // On the restart the guide is not shown, because the boot before it finished the guide.
        Assert.True(World.Shown(Login));
        Assert.False(World.Shown(Guide));
    }

    [Fact]
    public void SkippingLoginLandsOnTheHomePageAsAGuest()
    {
        World.Boot();
        World.PassGuide();

        World.Input("click " + Login + "/Skip");
        World.Wait(0.2f);

        // A skipped login leaves the user logged out, so the tab panel appears but its Bag and My
        // tabs cannot be used.
        Assert.False(CUserInfoManager.instance.m_LoginStatus);
        Assert.True(World.Shown("GameManager/UIRoot/Bot/HomePanel"));
        Assert.False(World.Shown(Login));
        Assert.True(World.Shown("GameManager/UIRoot/DontDestroy/TabPanel"));
        Assert.False(World.Find("GameManager/UIRoot/DontDestroy/TabPanel/Tabs/Bag").GetComponent<Toggle>().interactable);
        Assert.False(World.Find("GameManager/UIRoot/DontDestroy/TabPanel/Tabs/My").GetComponent<Toggle>().interactable);
    }

    [Fact]
    public void WithoutNetworkBothLoginChoicesOnlyAskToCheckIt()
    {
        World.Boot();
        // Opens the login choice directly by firing the go-to-login event, then turns the network
        // off before either button is clicked.
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.APP_GOTOLOGIN, 0);
        World.Input("net off");

        World.Input("click " + Login + "/Skip");
        Assert.Equal("请检查网络", World.Tip);
        // The Login button must neither leave the login panel nor open the register panel while
        // the network is off.
        World.Input("click " + Login + "/Login");

        Assert.True(World.Shown(Login));
        Assert.False(World.Shown("GameManager/UIRoot/Bot/HomePanel"));
        Assert.False(World.Shown("GameManager/UIRoot/Mid/RegisterPanel"));
    }

    [Fact]
    public void ThePanelStackPausesGoesBackAndReleases()
    {
        World.Boot();
        UIMgr ui = MonoSingleton<UIMgr>.GetInst();
        ui.PushPanel("HomePanel");
        // The second push passes false; the test then expects the home panel and the tab panel to
        // be hidden while LoadingPanel is on top, and both to come back when it is popped.
        ui.PushPanel("LoadingPanel", false);

        Assert.Equal("LoadingPanel", ui.TopPanel.name);
        Assert.False(World.Shown("GameManager/UIRoot/Bot/HomePanel"));
        Assert.False(World.Shown("GameManager/UIRoot/DontDestroy/TabPanel"));

        ui.BackToLastPanel();
        Assert.Equal("HomePanel", ui.TopPanel.name);
        Assert.True(World.Shown("GameManager/UIRoot/Bot/HomePanel"));
        Assert.False(World.Shown("GameManager/UIRoot/Bot/LoadingPanel"));
        Assert.True(World.Shown("GameManager/UIRoot/DontDestroy/TabPanel"));

        ui.BackToLastPanel();
        // Going back with one panel left keeps that panel, so the count stays 1 until
        // ReleaseAllPanel empties the stack and hides everything.
        Assert.Equal(1, ui.PanelCount);

        ui.ReleaseAllPanel();
        Assert.Equal(0, ui.PanelCount);
        Assert.False(World.Shown("GameManager/UIRoot/Bot/HomePanel"));
        Assert.False(World.Shown("GameManager/UIRoot/DontDestroy/TabPanel"));
    }

    [Fact]
    public void WindowsOpenedByTheManagerAreDestroyedOnCloseSceneOnesHidden()
    {
        World.Boot();
        UIMgr ui = MonoSingleton<UIMgr>.GetInst();
        ui.OpenTopOrMidUI("LoginPlane", UILAYER.MID);
        GameObject window = World.Find(Login);
        // Opening a window that is already open returns the same object instead of making a second
        // one.
        ui.OpenTopOrMidUI("LoginPlane", UILAYER.MID);
        Assert.Equal(window, World.Find(Login));

        ui.CloseTopOrMidUI("LoginPlane", UILAYER.MID);
        World.Wait(0.1f);
        // The comparison uses Unity's overloaded equality, which is true for a destroyed object,
        // so the window made by the manager counts as destroyed one frame after close. LoadImag,
        // which is in the scene, is expected to survive and only be deactivated.
        Assert.True(window == null);

        ui.OpenTopOrMidUI("LoadImag", UILAYER.TOP);
        GameObject loadImage = World.Find("GameManager/UIRoot/Top2/LoadImag");
        ui.CloseTopOrMidUI("LoadImag", UILAYER.TOP);
        World.Wait(0.1f);
        Assert.False(loadImage == null);
        Assert.False(loadImage.activeSelf);
    }
}
