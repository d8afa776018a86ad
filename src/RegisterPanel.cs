/*
 * Runs sign-in by SMS code in two steps on one panel: a phone view checks the number and the
 * agreement toggle and asks the server for a code, then a code view collects the digits and logs
 * in. The code request's reply is a number of seconds, held in m_iCurTime, that drives a resend
 * countdown on codeTimeText and blocks new requests while it is above zero. A successful login
 * stores the token, fetches the user profile, opens the home page and closes this panel. Failed
 * checks and server error messages appear through RegTips at hintPos.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RegisterPanel : BasePanel
{
    public InputField phone;
    public Text phoneNumber;
    public Text codePhoneNumber;
    private string codeLogin;
    public Button nextRegisterBtn;
    public Button loginAndRegisterBtn;
    public Button goto_ActivatePanel;
    public Text codeTimeText;
    [SerializeField]
    private GameObject registerView;
    [SerializeField]
    private GameObject registerPhoneNumeView;
    [SerializeField]
    private GameObject registerCodeView;

    /// <summary>
    /// Seconds left before another code may be requested; zero or less allows a new request.
    /// </summary>
    private int m_iCurTime;
    /// <summary>
    /// Full length of the last countdown, as sent by the server.
    /// </summary>
    private int m_iGetCodeTime;
    public InputFieldCode inputCodeText;
    public Button back;
    public Toggle isOnProtocol;
    public GameObject gameProtocol;
    public Button btnProtocol;
    public GameObject gamePrivacy;
    public Button btnPrivacy;
    public Button btn_BackProtocol;
    public Button btn_BackPrivacy;

    /// <summary>
    /// Realtime at which the app last lost focus; it is read when focus returns.
    /// </summary>
    private static float preFocusTime;
    private static float focusContinueTime;
    private string authPhone;
    private string authCode;

    /// <summary>
    /// Local position handed to RegTips for every hint on this panel.
    /// </summary>
    public Vector3 hintPos = new Vector3(0f, 92f, 0f);

    private void Start()
    {
        InitWindow();
    }

    public override void Init()
    {
        base.Init();
        // The tween is built once, kept alive with auto-kill off and paused, so that OnEnter and
        // OnExit can replay it forwards and backwards through thisRect.
        Tweener m_RegisterPanelTween= thisRect.DOMove(new Vector3(0, 0, 0), 0.3f);
        m_RegisterPanelTween.SetEase(Ease.InOutQuad);
        m_RegisterPanelTween.SetAutoKill(false);
        m_RegisterPanelTween.Pause();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        registerCodeView.SetActive(false);
        registerPhoneNumeView.SetActive(true);
        phone.text = "";
        for (int i = 0; i < inputCodeText.inputFieldText.Length; i++)
        {
            inputCodeText.inputFieldText[i].text = "";
        }
        // With the animation flag set, the stored tween slides the panel in; otherwise the panel
        // is placed at the origin at once.
        if (CGameManager.instance.IsRegisterPanelPlayAnim)
        {
            thisRect.DOPlayForward();
            return;
        }
        thisRect.anchoredPosition = Vector2.zero;
    }

    public override void OnExit()
    {
        base.OnExit();

        // Plays the entrance tween in reverse, moving the panel back to where it started.
        thisRect.DOPlayBackwards();
    }

    /// <summary>
    /// Subtracts the whole seconds spent out of focus from the countdown: 12.7 s away with 40 s
    /// left leaves 28.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            focusContinueTime = Time.realtimeSinceStartup - preFocusTime;

            m_iCurTime -= (int)focusContinueTime;

            return;
        }
        preFocusTime = Time.realtimeSinceStartup;
    }

    void InitWindow()
    {
        // Any edit to the number, and any toggle of the agreement, clears a visible hint.
        phone.onValueChanged.AddListener((str) =>
        {
            RegTips.GetInst().Hide();
        });
        isOnProtocol.onValueChanged.AddListener((str) =>
        {
            RegTips.GetInst().Hide();
        });

        nextRegisterBtn.onClick.AddListener(() =>
        {
            // The resend button stays disabled until the countdown coroutine enables it again.
            codeTimeText.GetComponent<Button>().interactable = false;
            GetAuthCode();
        });

        loginAndRegisterBtn.onClick.AddListener(() =>
        {
            // Appends each code box's text to codeLogin; a failed empty check and each login reply
            // reset it, so the next attempt does not carry old digits.
            for (int i = 0; i < inputCodeText.inputFieldText.Length; i++)
            {
                codeLogin += inputCodeText.inputFieldText[i].text;
            }
            AuthCodeLogin();
        });

        back.onClick.AddListener(() =>
        {
            // From the phone view, back slides that view off to the left and then swaps this panel
            // for LoginPlane.
            if (registerPhoneNumeView.activeInHierarchy)
            {
                registerPhoneNumeView.transform.DOLocalMoveX(-1125, 0.1f).OnComplete(() =>
                {
                    MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("LoginPlane", UILAYER.MID);
                    MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);
                });
                return;
            }
            // From the code view, back clears the code and starts the phone view at x = 1125,
            // tweening it to 0 so that it enters from the right.
            inputCodeText.inputField.text = "";
            Vector3 v = registerPhoneNumeView.transform.localPosition;
            v.x = 1125;
            registerPhoneNumeView.transform.localPosition = v;
            registerPhoneNumeView.transform.DOLocalMoveX(0, 0.3f);
            registerCodeView.SetActive(false);
            registerPhoneNumeView.SetActive(true);
            RegTips.GetInst().Hide();
        });

        goto_ActivatePanel.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("ActivatePanel", UILAYER.MID);

        });

        btnProtocol.onClick.AddListener(() =>
        {
            gameProtocol.SetActive(true);
        });

        btnPrivacy.onClick.AddListener(() =>
        {
            gamePrivacy.SetActive(true);
        });

        btn_BackProtocol.onClick.AddListener(() =>
        {
            gameProtocol.SetActive(false);
        });

        btn_BackPrivacy.onClick.AddListener(() =>
        {
            gamePrivacy.SetActive(false);
        });

    }

    /// <summary>
    /// A non-empty result from Utils.ChecckPhone is the message to show; only after that passes
    /// must the agreement toggle be on.
    /// </summary>
    void GetAuthCode()
    {
        string inputPhone = phoneNumber.text.Trim();
        string checkContent = Utils.ChecckPhone(inputPhone);
        if (!string.IsNullOrEmpty(checkContent))
        {
            RegTips.GetInst().ShowTips(checkContent, hintPos);
            return;
        }
        if (!isOnProtocol.isOn)
        {
            RegTips.GetInst().ShowTips("请同意我们的服务协议！", hintPos);
            return;
        }
        // While an earlier countdown still runs, no new code is sent, but the panel still moves to
        // the code view so the code already received can be typed.
        if (m_iCurTime <= 0)
        {
            Singleton<PostMgr>.GetInst().MobileCode(inputPhone, "2", ResolverAuthCodeJson);
        }
        registerCodeView.SetActive(true);
        registerPhoneNumeView.SetActive(false);
        codePhoneNumber.text = phoneNumber.text;
    }

    void ResolverAuthCodeJson(LitJson.JsonData json)
    {
        // A non-zero code means failure, and message holds the text; on success data is the
        // countdown length, so "60" sets both counters to 60.
        int code = int.Parse(json["code"].ObjToString());
        string data = json["data"].ObjToString();
        if (code != 0)
        {
            string msg = json["message"].ObjToString();
            RegTips.GetInst().ShowTips(msg, hintPos);
            Debug.Log("ResolverLearnCollection Error!" + msg);
            return;
        }
        m_iCurTime = m_iGetCodeTime = int.Parse(data);
        StartCoroutine(GetCodeTimeDown());
        Debug.Log(m_iGetCodeTime);
        // authCode keeps the same reply value and is cleared when the countdown ends.
        authCode = data;
    }

    IEnumerator GetCodeTimeDown()
    {
        // Shows the remaining seconds and then decrements once per second; on reaching zero the
        // loop ends with the button ready again.
        while (m_iCurTime >= 0)
        {
            codeTimeText.text = string.Format("重新发送验证码({0}s)", m_iCurTime);
            yield return new WaitForSeconds(1f);
            m_iCurTime--;
            if (m_iCurTime <= 0)
            {
                codeTimeText.GetComponent<Button>().interactable = true;
                // Old listeners are cleared so the resend handler is attached once; each press
                // then disables the button again and requests a new code.
                codeTimeText.GetComponent<Button>().onClick.RemoveAllListeners();
                codeTimeText.GetComponent<Button>().onClick.AddListener(() =>
                {
                    codeTimeText.GetComponent<Button>().interactable = false;
                    GetAuthCode();
                });
                authCode = string.Empty;
                codeTimeText.text = "重新发送验证码";
                yield break;
            }
        }
    }

    void AuthCodeLogin()
    {
        // An empty code is refused here, and codeLogin is dropped so the next tap rebuilds it from
        // the boxes.
        string checkContent = CheckInputAuthCode(codeLogin.Trim());
        if (!string.IsNullOrEmpty(checkContent))
        {
            RegTips.GetInst().ShowTips(checkContent, hintPos);
            codeLogin = null;
            return;
        }
        // Sends the displayed phone number with the trimmed code; ResolverAuthCodeLogin handles
        // the reply.
        Singleton<PostMgr>.GetInst().UserCodeLogin(phoneNumber.text, codeLogin.Trim(), ResolverAuthCodeLogin);
    }

    string CheckInputAuthCode(string inputAuthCode)
    {
        if (string.IsNullOrEmpty(inputAuthCode))
        {
            return "验证码不能为空";
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Resets codeLogin before any check; a non-zero code or a missing data field shows the server
    /// message and stops, and otherwise the token in data is stored and the follow-up steps run.
    /// </summary>
    void ResolverAuthCodeLogin(LitJson.JsonData jsonData)
    {
        int code = int.Parse(jsonData.TryParse("code"));
        string msg = jsonData.TryParse("message");
        codeLogin = "";
        if (code != 0)
        {
            Debug.Log("验证登录" + msg);
            RegTips.GetInst().ShowTips(msg, hintPos);
            return;
        }
        if (jsonData["data"] == null)
        {
            RegTips.GetInst().ShowTips(msg, hintPos);
            return;
        }
        if (msg.Equals("登录成功") || code == 0)
        {
            CUserInfo targetInfo = CUserInfoManager.instance.m_UserInfo;
            string Token = jsonData["data"].ObjToString();
            targetInfo.m_Token = Token;
            //获取个人数据
            Singleton<PostMgr>.GetInst().GetUserInfo((json) =>
            {
                code = int.Parse(json.TryParse("code"));
                if (code != 0)
                {
                    msg = json.TryParse("message");
                    Debug.Log("ResolverVersionInfoData Error!" + msg);
                    return;
                }

                LitJson.JsonData _json = json["data"];
                // The profile parsed from data becomes m_UserInfo; then the login panel is told to
                // refresh and a login record point is started.
                targetInfo = _json.GetUserInfo();
                CUserInfoManager.instance.m_UserInfo = targetInfo;
                Singleton<EventMgr>.GetInst().EventTrigger<bool>((int)BaseEventID.UpdateLoginPanel, true);
                Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.登录界面, "登录", -1, false, false);
            });
            // Runs right away; the home page waits for the user info reply, which replaces
            // m_UserInfo as a whole.
            CXMLInfoManager.instance.UpdateTokenXMLInfo(Token);
            Debug.Log("验证登录进来了");
            Singleton<EventMgr>.GetInst().EventTrigger((int)BaseEventID.OnHomePageOpen);
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);
        }
    }


}
