/*
 * Checks the start path that World.Boot drives. After boot the game-manager singleton exists, its
 * version number is in the log and the guide is shown. Its event listeners are in place, and the
 * local store keeps the token and open count across a restart. EventMgr delivers each code only to
 * that code's listeners until one is removed. A knowledge point opened from the host fires its
 * event only after a delay.
 */
using System;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void TheStartBootsTheFirstScene()
    {
        World.Boot();

        Assert.NotNull(CGameManager.instance);
        Assert.Contains(CGameManager.VERSION_NUMBER, World.Log.ToString());
        Assert.True(World.Shown("GameManager/UIRoot/Mid/GuideScrollView"));
        // CGameManager's listeners are in place: the go-to-login event opens the login choice.
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.APP_GOTOLOGIN, 0);
        Assert.True(World.Shown("GameManager/UIRoot/Mid/LoginPlane"));
    }

    [Fact]
    public void TheLocalStoreKeepsTokenAndOpenCountAcrossARestart()
    {
        World.Boot();
        CXMLInfoManager.instance.UpdateTokenXMLInfo("token-1");
        CXMLInfoManager.instance.UpdateGUIXMLInfo("1");

        World.Boot(restart: true);
        bool loaded = false;
        CXMLInfoManager.instance.LoadGUIXML(() => loaded = true);

        Assert.True(loaded);
        Assert.Equal("token-1", CUserInfoManager.instance.m_UserInfo.m_Token);
        Assert.Equal("1", CUserInfoManager.instance.m_UserInfo.StrOpenCount);
        // Saving an empty token must overwrite the one stored above, so the saved token then reads
        // back as empty.
        CXMLInfoManager.instance.UpdateTokenXMLInfo("");
        Assert.Equal("", CXMLInfoManager.instance.GetSavedToken());
    }

    [Fact]
    public void EventMgrDeliversToItsListenersUntilTheyAreRemoved()
    {
        var events = new EventMgr();
        int got = 0;
        Action<int> listener = v => got += v;
        events.AddEventListener(42, listener);
        events.AddEventListener<int>(42, v => got += 100 * v);

        // Both listeners on code 42 run: the first adds 1 and the second adds 100 × 1, giving 101.
        events.EventTrigger(42, 1);
        Assert.Equal(101, got);

        events.RemoveEventListener(42, listener);
        // After the first listener is removed, code 43 has no listeners and adds nothing, and code
        // 42 with 2 reaches only the second listener (100 × 2), so the total goes from 101 to 301.
        events.EventTrigger(43, 5);
        events.EventTrigger(42, 2);
        Assert.Equal(301, got);
    }

    [Fact]
    public void OpeningAKnowledgePointFromTheHostWaitsItsSecond()
    {
        World.Boot();
        int opened = -1;
        Singleton<EventMgr>.GetInst().AddEventListener<int>((int)BaseEventID.OnKnowledgeActivat, kid => opened = kid);

        MonoSingleton<StartLoading>.GetInst().OpenKPoint("12");
        // The event must not have fired by 0.9 s but must have fired by 1.1 s, which pins the
        // delay between the two; the kid reaches the listener as the number 12, parsed from the
        // string "12".
        World.Wait(0.9f);
        Assert.Equal(-1, opened);
        World.Wait(0.2f);
        Assert.Equal(12, opened);
        Assert.Equal(12, CUserInfoManager.instance.m_CurrKID);
    }
}
