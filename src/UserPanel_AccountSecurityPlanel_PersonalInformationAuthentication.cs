using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Personal information page of the account security panel: the address field with its region
/// picker (DistrictShowHidden) and the ID-card photo buttons, which open the camera page on the
/// front (true) or back (false) side through event 714.
/// </summary>
public class UserPanel_AccountSecurityPlanel_PersonalInformationAuthentication : BasePanel
{
    public Button Btn_IDCardFront;
    public Button Btn_IDCardBack;
    public Button Btn_retrunArrow;

    protected override void Awake()
    {
        base.Awake();
        Btn_IDCardFront.onClick.AddListener(() => OpenCamera(true));
        Btn_IDCardBack.onClick.AddListener(() => OpenCamera(false));
        Btn_retrunArrow.onClick.AddListener(() => MonoSingleton<UIMgr>.GetInst().BackToLastPanel());
    }

    private void OpenCamera(bool front)
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.UserPanel_CameraStr);
        Singleton<EventMgr>.GetInst().EventTrigger<bool>(714, front);
    }
}
