using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// App-wide actions: leaving the current screen, clearing the download cache, checking a phone
/// number.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Back: leaves the lesson being shown (it is unloaded and the page it was opened from
    /// returns), or else goes back one page. The first page stays; with no page left, the home
    /// page opens (in the phone app; the PC build shows its portal instead).
    /// </summary>
    public static void Quit()
    {
        CGameManager game = CGameManager.instance;
        UIMgr ui = MonoSingleton<UIMgr>.GetInst();
        if (game != null && game.m_CKnowledgeManager != null && game.m_CKnowledgeManager.gameObject.activeSelf)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(EventCode.KNOWLEDGEPOINTWINDOW_EXIT);
        }
        if (ui.PanelCount == 1 && ui.TopPanel.name == "KnowleageWindow")
        {
            ui.PopAllPanel_interface();
        }
        if (ui.PanelCount == 0)
        {
            // The PC (H5) build has no pages of its own: its portal returns on the lesson's exit.
            if (game == null || !game.isH5)
            {
                ui.PushPanel(PanelPlantformName.HomePanelStr);
            }
        }
        else
        {
            ui.BackToLastPanel();
        }
    }

    /// <summary>
    /// Deletes the downloaded lesson bundles.
    /// </summary>
    public static void ClearCache(bool includeUserData)
    {
        if (CABManager.instance != null)
        {
            CABManager.instance.UnloadAllAssetBundles();
        }
        string knowledge = Path.Combine(HttpCode.writeableFilePath, "knowledge");
        if (Directory.Exists(knowledge))
        {
            Directory.Delete(knowledge, true);
        }
    }

    /// <summary>
    /// Why a phone number can't be used, or null when it is a mainland mobile number (11 digits
    /// starting with 1).
    /// </summary>
    public static string ChecckPhone(string phone)
    {
        if (string.IsNullOrEmpty(phone))
        {
            return "请输入手机号";
        }
        if (!Regex.IsMatch(phone, @"^1[3-9]\d{9}$"))
        {
            return "请输入正确的手机号";
        }
        return null;
    }
}
