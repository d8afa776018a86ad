using UnityEngine;

/// <summary>
/// Pressing Escape logs out by clearing user info, login state and the stored token, then
/// announcing the change.
/// </summary>
public class Exit : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CUserInfoManager.instance.m_UserInfo = new CUserInfo();
            CUserInfoManager.instance.m_LoginStatus = false;
            CXMLInfoManager.instance.UpdateTokenXMLInfo("");
            // The value 0 passed here is the login-state event argument for the logged-out state.
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.LOGIN_STATE_CHANGE, 0);
        }
    }
}
