/*
 * Wires the user-centre panel's buttons and dropdown to actions. Most buttons push another panel
 * through UIMgr, and the dropdown posts a user-type change whose JSON reply comes back to
 * ResolverUserInfoData. The message button hands the session token to the Android activity. A
 * logout confirmation and its backdrop are shown and hidden together while the shared TabPanel is
 * closed or reopened, and Exit tears down the session and returns to login.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.Events;

 
public class UserPanel : BasePanel
{
    public Button Btn_AccountSecurity;
    public Button Btn_order;
    public Button Btn_wallet;
    public Button Btn_task;
    public Button Btn_message;
    public Button Btn_Exit;
    public Button Btn_Card;
 
 
    public Dropdown Drop_ChangeUserType;
    public GameObject SureMessage;
    public Button Show_Exit;
    public Button Hidden_Exit;
    public GameObject Backege;

 

    protected override void Start()
    {
        base.Start();
 
 
        Btn_AccountSecurity.onClick.AddListener(AccountSecurity);
        Btn_order.onClick.AddListener(order);
        Btn_wallet.onClick.AddListener(wallet);
        Btn_task.onClick.AddListener(task);
        Btn_message.onClick.AddListener(message);
        Btn_Exit.onClick.AddListener(Exit);
        Btn_Card.onClick.AddListener(Card);
        Show_Exit.onClick.AddListener(ShowSureMessage);
        Hidden_Exit.onClick.AddListener(HiddenSureMessage);
        // The dropdown reports the selected option index, which is forwarded unchanged as the user
        // type id.
        Drop_ChangeUserType.onValueChanged.AddListener(ChangeUserType);
       
    }
    //修改用户类型
    public void ChangeUserType(int id) 
    {
        Singleton<PostMgr>.GetInst().ChangeUserType(id, ResolverUserInfoData);
    }
 
 
 
 
    //打开注销窗口
    public void ShowSureMessage() 
    {
        SureMessage.SetActive(true);
        Backege.SetActive(true);
        MonoSingleton<UIMgr>.GetInst().CloseDontDestroyPanel("TabPanel");
    }
    //关闭注销窗口
    public void HiddenSureMessage()
    {
        SureMessage.SetActive(false);
        Backege.SetActive(false);
        MonoSingleton<UIMgr>.GetInst().OpenDontDestroyPanel("TabPanel",false);
        
    }
 
 
 
 
    private void ResolverUserInfoData(JsonData json)
    {
        //解析json
        //获得用户数据
        int code = int.Parse(CStringExt.TryParse(json, "code"));
        // A non-zero code ends handling by destroying this panel's GameObject, so the success tip
        // is never shown.
        if (code != 0)
        {
            string message = CStringExt.TryParse(json, "message");
            Destroy(this.gameObject);
            return;
        }
        //成功
        MonoSingleton<CommonTips>.GetInst().ShowTips("修改成功！", true);
        JsonData data = json["data"];
        CUserInfo UserInfo = CUserInfoManager.instance.m_UserInfo;
    }
 
    //账户安全
    public void AccountSecurity() 
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel_AccountSecurityPlanel");
    }
 
 
    public void order() 
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("OrderPanel", true);
        Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.BtnClick_OrderPanelChange, 0);
       
    }
    public void wallet() 
    {
      
        MonoSingleton<UIMgr>.GetInst().PushPanel("AccountSecurityPlanel");
    }
    public void task() 
    {
       
        MonoSingleton<UIMgr>.GetInst().PushPanel("AccountSecurityPlanel");
    }

    public void Card()    //我的卡券
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("CardPanel");
    }
    public void message() 
    {
        // Runs only on Android: it fetches the current activity from UnityPlayer and calls its
        // Switch method with the logged-in user's token.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
        jo.Call("Switch",CUserInfoManager.instance.m_UserInfo.m_Token); 
    }
 
    public void Exit()
    {
        //取消订阅用户的websocket
        Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.Switch_UserStop);
        // Hiding the confirmation here also reopens TabPanel, before every panel is released
        // further down.
        HiddenSureMessage();
        //清数据
        CUserInfoManager.instance.m_UserInfo = new CUserInfo();
        CUserInfoManager.instance.m_LoginStatus = false;
        CXMLInfoManager.instance.UpdateTokenXMLInfo("");
        MonoSingleton<UIMgr>.GetInst().ReleaseAllPanel();
        // Fired last, once the panels are cleared, signalling LoginPanelStatus with 0.
        Singleton<EventMgr>.GetInst().EventTrigger(EventDefine.LoginPanelStatus,0);
    }
 
 
    int currentIndex = -1;
}
