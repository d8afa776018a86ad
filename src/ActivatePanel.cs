/*
 * Drives an activation-code login panel. Ending an edit of the code field looks up a new,
 * non-empty code on the server; a reply carrying a phone fills in and locks that number, otherwise
 * the SMS code row is shown. Sending an SMS code needs an accepted code and a phone of 11 or more
 * characters, then runs a per-second countdown that time spent without focus shortens. Login
 * stores the returned token, closes this and the register panel and raises login success. The
 * static lastActivate is also written by ActivateNumInputFiled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class ActivatePanel : MonoBehaviour {
    public InputField ActivateNum;
    public Text ActivateNumText;
    public static string nowActivate;

    /// <summary>
    /// True only after the server accepted the last code looked up; while false, sendCode refuses
    /// to send an SMS code.
    /// </summary>
    public bool getActivateBool = false;
    public InputField Phone;
    public Text PhoneText;
    /// <summary>
    /// Last code sent for lookup; ending an edit with the same text sends nothing. It is cleared on
    /// back and after login so the same code can be looked up again.
    /// </summary>
    public static string lastActivate = "";
    public static bool activateBool = false;
    string getPhone;
    public InputField Code;
    public Text CodeText;

    public Text codeTimeText = null;

    public GameObject code_Obj;

    public Button sendCode;
    public Button activateLogin;
    public Button back;

    /// <summary>
    /// Seconds left before a new SMS code may be requested, set from the send reply and lowered by
    /// the countdown and by time spent without focus.
    /// </summary>
    private int m_iCurTime = 0;
    static float  preFocusTime = 0;
    static float focusContinueTime = 0;

    Vector3 hintPos = new Vector3(0, 92, 0);

    void Awake()
    {


        ActivateNum.onEndEdit.AddListener(delegate (string str)
        {
            nowActivate = ActivateNum.text;
            if (ActivateNum.text.Length == 0)
            {

                UnityEngine.Debug.Log("当前文本为空");
            }
            else if (lastActivate == nowActivate)
            {
                UnityEngine.Debug.Log("两次内容相同");
            }
            else
            {
                // lastActivate is updated before the reply arrives, so ending the edit again with
                // the same text while the lookup is pending sends nothing more.
                lastActivate = ActivateNum.GetComponent<InputField>().text;
                Singleton<PostMgr>.GetInst().ActivateCodeGet(str, delegate (JsonData jsonData)
                {
                    ActivateCodeGet(jsonData);
                });
            }


        });

        sendCode.onClick.AddListener(delegate ()
        {
            // Checks run in order: an accepted code, a non-empty code field, then a phone of at
            // least 11 characters; the first one that fails shows its tip.
            if (!getActivateBool)
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请输入正确的激活码", true);
                return;

            }

            if (ActivateNum.text == "")
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请输入激活码", true);
                return;

            }
            if (Phone.text.Length < 11)
            {

                MonoSingleton<CommonTips>.GetInst().ShowTips("请输入正确的手机号码", true);
                return;
            }
            // The button stays off until a reply comes: getMobileCode turns it back on after an
            // error, and GetCodeTimeDown turns it on when the countdown ends.
            sendCode.interactable = false;
            Singleton<PostMgr>.GetInst().MobileCode(Phone.text, "2", delegate (JsonData json)
            {
                getMobileCode(json);
            });

        });
        activateLogin.onClick.AddListener(delegate ()
        {

            if (ActivateNum.text == "")
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请输入激活码", true);
                return;
            }
            if (Phone.text == "")
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("手机号不能为空", true);
                return;
            }

            Singleton<PostMgr>.GetInst().LoginActivate(Code.text, ActivateNum.text, Phone.text, delegate (JsonData json1)
            {
                ResolverActivateLogin(json1);
            });
        });


        // Runs on every change, including the assignment in ActivateCodeGet; with a code entered
        // it shows the SMS code row, otherwise it shows the tip again.
        Phone.onValueChanged.AddListener(delegate (string str)
        {

            if (ActivateNum.text == "")
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请输入激活码", true);
            }
            else
            {

                code_Obj.SetActive(true);
            }
        });

        back.onClick.AddListener(delegate ()
        {
            //退回注册页面时
            lastActivate = "";
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("ActivatePanel", UILAYER.MID);

        });
    }
    void ResolverActivateLogin(JsonData jsonData)
    {
        UnityEngine.Debug.LogError(jsonData.ToString());
        int code = int.Parse(jsonData.TryParse("code"));
        string msg = jsonData.TryParse("message");
        if (code != 0)
        {
            Debug.Log("验证登录" + msg);
            MonoSingleton<RegTips>.GetInst().ShowTips(msg, hintPos);
            return;
        }
        if (jsonData["data"] == null)
        {
            MonoSingleton<RegTips>.GetInst().ShowTips(msg, hintPos);
            return;
        }


        // Code is 0 at this point, so this branch runs whenever data is present.
        if (msg.Equals("登录成功") || code == 0)
        {
            CUserInfo targetInfo = CUserInfoManager.instance.m_UserInfo;

            string tempTokenStr = jsonData["data"].ObjToString();
            targetInfo.m_Token = tempTokenStr;
            // GetUserInfo is asynchronous; the panels close and login success fires without
            // waiting for the user info to arrive, and the home page opens once it has.
            Singleton<PostMgr>.GetInst().GetUserInfo(delegate (JsonData json)
            {
                code = int.Parse(json.TryParse("code"));
                if (code != 0)
                {
                    msg = json.TryParse("message");
                    Debug.Log("ResolverVersionInfoData Error!" + msg);
                    return;
                }
                JsonData jdata = json["data"];
                targetInfo = jdata.GetUserInfo();
                CUserInfoManager.instance.m_UserInfo = targetInfo;
                Singleton<EventMgr>.GetInst().EventTrigger(EventTypes.EVENT_OPEN_PHONEPANEL, true);
            });
            CXMLInfoManager.instance.UpdateTokenXMLInfo(tempTokenStr);
            getPhone = "";
            lastActivate = "";
            Debug.Log("验证登录进来了");

            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("ActivatePanel", UILAYER.MID);
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);

            Singleton<EventMgr>.GetInst().EventTrigger(EventTypes.EVNET_LOGIN_SUCCESS);

        }



    }
    void getMobileCode(JsonData jsonData)
    {
        int tempValue = int.Parse(jsonData["code"].ObjToString());
        string codeStr = jsonData["data"].ObjToString();
        string mesageStr = jsonData["message"].ObjToString();
        if (tempValue != 0)
        {
            Debug.LogError("ResolverAllOrder Error!");
            sendCode.interactable = true;
            string msg = Regex.Unescape(jsonData["message"].ToJson());
            MonoSingleton<RegTips>.GetInst().ShowTips(msg, hintPos);
            return;
        }
        else if (codeStr != null)
        {

            m_iCurTime = int.Parse(codeStr);

            StartCoroutine(GetCodeTimeDown());
            Debug.Log(m_iCurTime);
        }


    }

    /// <summary>
    /// Time.realtimeSinceStartup keeps running in the background. Example: focus lost at 100.0 s
    /// and regained at 130.7 s gives 30.7, and the countdown drops by 30 after truncation.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {

        if (hasFocus)
        {
            focusContinueTime = Time.realtimeSinceStartup - preFocusTime;
            m_iCurTime -= (int)focusContinueTime;
        }
        else
        {
            preFocusTime = Time.realtimeSinceStartup;

        }
    }
    /// <summary>
    /// Counts down once per second. The send button comes back and the loop ends when the count
    /// reaches 0.
    /// </summary>
    IEnumerator GetCodeTimeDown()
    {


        while (m_iCurTime >= 0)
        {

            codeTimeText.text = string.Format("重新发送验证码({0}s)", m_iCurTime);
            yield return new WaitForSeconds(1f);
            m_iCurTime--;
            // Because this test uses <= 0, a count that OnApplicationFocus pushed negative also
            // ends the loop and frees the button.
            if (m_iCurTime <= 0)
            {
                sendCode.interactable = true;
                codeTimeText.text = "重新发送验证码";
                yield break;

            }
        }
    }
    bool codeBool = true;//判断手机号是否已经匹配一次了如果已经匹配，就不在进行手机号是否回退的判断了；
    /// <summary>
    /// While the phone is locked, checks the field each physics step. Once the field is cut to two
    /// characters or fewer, it drops every phone end-edit listener and clears lastActivate, so the
    /// same code is looked up again.
    /// </summary>
    IEnumerator RePhone()
    {
        while (!codeBool)
        {
            yield return new WaitForFixedUpdate();
            if (Phone.text.Length <= 2)
            {
                Phone.onEndEdit.RemoveAllListeners();
                lastActivate = "";
                break;
            }
        }


    }

    void ActivateCodeGet(JsonData jsonData)
    {
        UnityEngine.Debug.LogError(jsonData.ToJson());
        if (int.Parse(jsonData["code"].ToString()) != 0)
        {
            getActivateBool = false;
            Debug.LogError("ResolverAllOrder Error!");
            string msg = Regex.Unescape(jsonData["message"].ToJson());
            MonoSingleton<RegTips>.GetInst().ShowTips(msg, hintPos);
            return;
        }
        getActivateBool = true;
        if (jsonData["data"]["phone"].ToString() != "")
        {
            // While locked, any non-empty edit puts the server's number back and hides the SMS
            // code row. One listener is added for each accepted code with a phone, and only
            // RePhone removes them.
            Phone.onEndEdit.AddListener(delegate (string str)
            {
                if (!codeBool)
                {
                    if (str != "")
                    {
                        Phone.text = getPhone;
                        code_Obj.SetActive(false);
                    }
                    else if (str == getPhone)
                    {



                        code_Obj.SetActive(false);
                    }
                }
            });

            codeBool = false;
            // Setting Phone.text raises onValueChanged, whose listener shows the SMS code row; the
            // SetActive(false) below depends on running after it.
            Phone.text = jsonData["data"]["phone"].ToString();
            getPhone = jsonData["data"]["phone"].ToString();
            StartCoroutine(RePhone());
            code_Obj.SetActive(false);
        }
        else
        {
            // No phone is bound, so the user types one and needs the SMS code row; codeBool true
            // ends any running RePhone loop and turns off the restore in the end-edit listener.
            code_Obj.SetActive(true);
            codeBool = true;

        }

    }
}
