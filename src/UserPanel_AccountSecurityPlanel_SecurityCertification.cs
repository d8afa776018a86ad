/*
 * Lets the user bind a phone number by requesting an SMS code and then submitting it. The send
 * button checks the number with Utils.ChecckPhone, then asks PostMgr for a code with type "2", but
 * only while no countdown is running. ResolverAuthCodeJson reads the reply's data as seconds and
 * starts GetCodeTimeDown, which shows the time left and re-enables sending when it ends.
 * m_iCurTime is the state shared by the send guard and the coroutine. Confirm sends the phone and
 * code to BindingPhone and shows the server message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;

public class UserPanel_AccountSecurityPlanel_SecurityCertification : BasePanel
{
    public Button Btn_Exit;
    public Button Btn_SendSMS_verification;
    public Button Btn_Confrim;
    public InputField PhoneInput;
    public InputField VerificationInput;
    /// <summary>
    /// Seconds left before another code may be requested; zero or below means sending is allowed.
    /// </summary>
    private int m_iCurTime = 0;
    [SerializeField] private Text codeTimeText;

    protected override void Awake()
    {
        base.Awake();
        Btn_Exit.onClick.AddListener(Exit);
        Btn_SendSMS_verification.onClick.AddListener(() => { SMS_verification(); });
        Btn_Confrim.onClick.AddListener(ConfrimBind);
    }
    public void SMS_verification()
    {
        // A non-empty result is treated as an error message to show; empty or null means the
        // number passed the check.
        string mag = Utils.ChecckPhone(PhoneInput.text);
        if (!string.IsNullOrEmpty(mag))//输入错误
        {
            MonoSingleton<RegTips>.GetInst().ShowTips(mag, new Vector3(0, 92, 0));
            return;
        }
        // Stops repeat requests while a countdown is still running.
        if (m_iCurTime <= 0)
        {
            Singleton<PostMgr>.GetInst().MobileCode(PhoneInput.text, "2", ResolverAuthCodeJson);
        }
    }
    private void ResolverAuthCodeJson(JsonData json)
    {
        int code = int.Parse(json["code"].ObjToString());//消息码   0：正确  1：错误
        string data = json["data"].ObjToString();//具体信息
        string message = json["message"].ObjToString();//提示信息

        if (data != null)
        {
            // The data field is read as whole seconds, e.g. "60" sets a 60-second countdown.
            m_iCurTime = int.Parse(data);
            StartCoroutine(GetCodeTimeDown());
            Debug.Log(m_iCurTime);
        }

        if (code != 0)//验证码发送失败
        {
            MonoSingleton<RegTips>.GetInst().ShowTips(message, new Vector3(0, 92, 0));
            Debug.Log("ResolverLearnCollection Error!" + message);
            return;
        }
        else
        {
            // The button stays disabled until GetCodeTimeDown reaches zero.
            Btn_SendSMS_verification.interactable = false;
            MonoSingleton<RegTips>.GetInst().ShowTips("已发送验证码", new Vector3(0, 92, 0));
        }
    }
    IEnumerator GetCodeTimeDown()
    {
        while (m_iCurTime >= 0)
        {
            // Starting from 3, this shows 3s, 2s and 1s, one second apart. After the last wait the
            // count hits 0, which restores the button and label.
            codeTimeText.text = string.Format("<size=20>重新发送验证码({0}s)</size>", m_iCurTime);
            yield return new WaitForSeconds(1f);
            m_iCurTime--;
            if (m_iCurTime <= 0)
            {
                Btn_SendSMS_verification.interactable = true;
                codeTimeText.text = "发送验证码";
                yield break;
            }
        }
    }

    public void ConfrimBind()
    {
        Singleton<PostMgr>.GetInst().BindingPhone(PhoneInput.text, VerificationInput.text, ResolverBindUserInfoData);
    }

    public void Exit()
    {
        // Clears both inputs so they do not carry over the next time the panel is shown.
        PhoneInput.text = string.Empty;
        VerificationInput.text = string.Empty;
        MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
    }

    void ResolverBindUserInfoData(JsonData json)
    {
        int code = int.Parse(json.TryParse("code"));//消息码   0：正确  1：错误
        string message = json.TryParse("message");//提示信息
        // The message is shown on both success and failure.
        MonoSingleton<CommonTips>.GetInst().ShowTips(message, true);
        if (code != 0)
        {
            Debug.Log("ResolverVersionInfoData Error!" + message);
            return;
        }
        JsonData versionInfo = json["data"];
    }
}
