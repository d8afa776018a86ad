/*
 * Gathers start-up steps and handlers that take strings: reading the token, device ID and platform
 * type from the Android activity, passing on payment results, opening a knowledge point, setting
 * the current book, and logging in with a saved token. In the H5 build the base and persistent
 * objects are switched off at start. A successful login replaces the user info and opens the home
 * page; a refused one clears the saved token and shows LoginPlane outside H5.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartLoading : MonoSingleton<StartLoading>
{
    public string m_kid;
    public int m_bookid;
    public GameObject m_Base;
    public GameObject m_DontDestroy;
    public GameObject m_Loading;

    void Start()
    {
        VLog.Log(CGameManager.VERSION_NUMBER);
        if (CGameManager.instance.isH5)
        {
            m_Base.gameObject.SetActive(false);
            m_DontDestroy.gameObject.SetActive(false);
        }
    }

    public void SetToken()
    {
        string token = string.Empty;
        string uniqueIdentifier = string.Empty;
        // Works only on Android, through the Unity player's current activity, which must provide
        // GetToken, GetClient and SetPlatformType returning strings.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        token = jo.Call<string>("GetToken");
        uniqueIdentifier = jo.Call<string>("GetClient");
        Singleton<PostMgr>.GetInst().GetPlatformType = jo.Call<string>("SetPlatformType");
        CUserInfoManager.instance.m_UserInfo.m_Token = token;
        Singleton<PostMgr>.GetInst().DeviceUniqueIdentifier = uniqueIdentifier;
    }

    void Update()
    {

    }

    /// <summary>
    /// Waits one second, then activates the knowledge point, stores it as current, closes the
    /// LoadImag overlay and opens the home page; "37" becomes 37, while a non-numeric kid makes
    /// int.Parse throw.
    /// </summary>
    IEnumerator CloseWInOpenKnowledge(string kid)
    {
        yield return new WaitForSeconds(1);
        Singleton<EventMgr>.GetInst().EventTrigger<int>((int)BaseEventID.OnKnowledgeActivat, (int.Parse(kid)));
        CUserInfoManager.instance.m_CurrKID = int.Parse(kid);
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("LoadImag", UILAYER.TOP);
        Singleton<EventMgr>.GetInst().EventTrigger((int)BaseEventID.OnHomePageOpen);
        StopCoroutine(CloseWInOpenKnowledge(kid));
    }

    public void OpenKPoint(string kid)
    {
        // Without network only a tip appears, and kid is ignored.
        if (Singleton<NetWorkStatus>.GetInst().GetNetStatus())
        {
            StartCoroutine(CloseWInOpenKnowledge(kid));
        }
        else
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips("请检查网络", true);
        }
    }

    /// <summary>
    /// The payment SDK's result status ("9000" is paid), sent by the Android host after a pay call;
    /// the checkout takes it.
    /// </summary>
    public void AlipayASOnResponse(string resultStatus)
    {
        Singleton<EventMgr>.GetInst().EventTrigger(EventTypeEnum.AlipayASOnResponse.GetHashCode(), resultStatus);
    }

    public void GetCurrBookID(string bookid)
    {
        // A non-numeric ID throws and leaves m_CurrBID unchanged.
        CUserInfoManager.instance.m_CurrBID = int.Parse(bookid);
    }

    /// <summary>
    /// Logs in with the token saved on the device: the guide calls it at start when one was loaded.
    /// </summary>
    public void CheckUserInfo()
    {
        Singleton<PostMgr>.GetInst().GetUserInfo(ResolverUserInfoData);
    }

    void ResolverUserInfoData(LitJson.JsonData json)
    {
        // A non-zero code means the saved token was refused: it is wiped from the XML store,
        // LoginPlane opens outside H5, and the LoadImag overlay closes.
        int code = int.Parse(json.TryParse("code"));
        if (code != 0)
        {
            CXMLInfoManager.instance.UpdateTokenXMLInfo("");
            if (!CGameManager.instance.isH5)
            {
                MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("LoginPlane", UILAYER.MID);
            }
            string msg = json.TryParse("message");
            Debug.Log("ResolverVersionInfoData Error!" + msg);
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("LoadImag", UILAYER.TOP);
            return;
        }

        // On success the parsed profile is stored in m_UserInfo before the home page and login
        // panel events fire.
        LitJson.JsonData _json = json["data"];
        CUserInfo targetInfo = _json.GetUserInfo();
        CUserInfoManager.instance.m_UserInfo = targetInfo;
        Singleton<EventMgr>.GetInst().EventTrigger((int)BaseEventID.OnHomePageOpen);
        Singleton<EventMgr>.GetInst().EventTrigger<bool>((int)BaseEventID.UpdateLoginPanel, true);
    }

}
