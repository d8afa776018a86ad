/*
 * Fills a reusable scroll list with locations. On Start it requests districts for the code
 * "100000". Each returned entry's id and name become a UserLocationItem, and the collected list is
 * assigned to CellData when the reply succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class UserPanel_Province_Controller : ReuseScroller.BaseController<UserLocationItem>
{
    private List<UserLocationItem> userLocationItems = new List<UserLocationItem>();

    protected override void Start()
    {
        base.Start();
        Init_UserPanel_Province_Controller();
    }

    /// <summary>
    /// 显示省
    /// </summary>
    public void Init_UserPanel_Province_Controller()
    {
        // Clearing both lists first means a repeat call replaces the entries instead of adding
        // duplicates. CellData stays empty until the callback runs, and stays empty if the request
        // fails.
        userLocationItems.Clear();
        CellData.Clear();
        Singleton<PostMgr>.GetInst().GetDistrict("100000", (json) =>
        {
            int code = int.Parse(json.TryParse("code"));//消息码   0：正确  1：错误
            if (code != 0)
            {
                Debug.Log("District No data");
                MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message"), true);
                return;
            }

            var LocationCount = json["data"].Count;
            for (int i = 0; i < LocationCount; i++)
            {
                string does2 = json["data"][i].TryParse("id");
                string does3 = json["data"][i].TryParse("name");

                userLocationItems.Add(new UserLocationItem(does2, does3));
            }

            // The list is handed over only after every entry has been added.
            CellData = userLocationItems;
        });
    }
}
