/*
 * Drives an account-deletion panel. Awake wires each button and hides both result popups, and
 * SendInfo asks PostMgr to delete the user identified by the stored phone number.
 * ResolverUserInfoData then shows the success or failure popup according to the response code. The
 * return arrow and both popup buttons go back through UIMgr.BackToLastPanel, while UnLogout pushes
 * the account security panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UserPanel_AccountSecurityPlanel_Logout : BasePanel
{
    public Button Btn_UnLogout;
    public Button Btn_Logout;
    public Button Btn_retrunArrow;
    public Button Btn_SendInfo;
    public Button Btn_SendInfo_confirm_sucee;
    public Button  Btn_SendInfo_confirm_fail;

    public GameObject Confirm_sucee;
    public GameObject Confirm_fail;
    protected override void Awake()
    {
        base.Awake();
        Btn_UnLogout.onClick.AddListener(UnLogout);
        Btn_Logout.onClick.AddListener(Logout);
        Btn_SendInfo.onClick.AddListener(SendInfo);
        Btn_SendInfo_confirm_sucee.onClick.AddListener(confirm_sucee);
        Btn_SendInfo_confirm_fail.onClick.AddListener(confirm_fail);
        Btn_retrunArrow.onClick.AddListener(retrunArrow);
        // Both popups start hidden, and only a server reply turns one of them on.
        Confirm_sucee.SetActive(false);
       Confirm_fail.SetActive(false);
    }
    public void UnLogout()
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel_AccountSecurityPlanel");
    }

    public void Logout()
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel_AccountSecurityPlanel_Logout");
    }
    public void retrunArrow()
    {
        MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
    }
    public void confirm_sucee()
    {
        MonoSingleton<UIMgr>.GetInst().BackToLastPanel(); 
    }
    public void confirm_fail()
    {
        MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
    }
    void SendInfo()
    {


        CUserInfo m_UserInfo = CUserInfoManager.instance.m_UserInfo;
        // The result is handled in ResolverUserInfoData, which is passed as the callback.
        PostMgr.GetInst().DeleteUser(m_UserInfo.StrPhoneNumber, "000000",ResolverUserInfoData);
    }

    private void ResolverUserInfoData(LitJson.JsonData json)
    {


        Debug.LogWarning(json.ToJson());
        // A non-numeric code makes int.Parse throw before either popup is shown.
        int idstatus = int.Parse(json.TryParse("code"));

        Debug.Log("说说吧data是什么：" + idstatus);
        // A non-zero code logs the message and shows Confirm_fail.
        if (idstatus != 0)
        {
            string message = json.TryParse("message");
            Debug.Log("ResolverVersionInfoData Error!" + message);
            Confirm_fail.SetActive(true);
            return;

        }

        JsonData data = json["data"];
        CUserInfo userInfo = CUserInfoManager.instance.m_UserInfo;
        if (idstatus == 0)
        {
            // Code 0 is the only case that shows the success popup.
            Confirm_sucee.SetActive(true);
    
        }

        

       
    }
}
