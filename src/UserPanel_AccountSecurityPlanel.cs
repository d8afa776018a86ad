/*
 * Routes the account-security screen's four buttons to UIMgr panel pushes. The two certification
 * entries and the logout entry each open their own sub-panel, while the return arrow pushes
 * UserPanel. Listeners are attached in Awake, after the base class's Awake, so they exist before
 * any Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.Events;

 
public class UserPanel_AccountSecurityPlanel : BasePanel
{
    public Button Btn_PersonalInformationAuthentication;
    public Button Btn_MobilePhoneSecurityCertification;
    public Button Btn_Logout;
    public Button Btn_retrunArrow;
 
    protected override void Awake()
    {
        base.Awake();
 
        Btn_PersonalInformationAuthentication.onClick.AddListener(PersonalInformationAuthentication);
        Btn_MobilePhoneSecurityCertification.onClick.AddListener(MobilePhoneSecurityCertification);
        Btn_Logout.onClick.AddListener(Logout);
        Btn_retrunArrow.onClick.AddListener(retrunArrow);

    }
    //个人信息认证
    public void PersonalInformationAuthentication() 
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel_AccountSecurityPlanel_PersonalInformationAuthentication");
    }
    public void MobilePhoneSecurityCertification() 
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel_AccountSecurityPlanel_SecurityCertification");
    }
    public void Logout() 
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel_AccountSecurityPlanel_Logout");
    }
    public void retrunArrow()
    {
        // Going back pushes UserPanel again by name instead of closing this panel.
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel");
    }
 
 
    int currentIndex = -1;
}
