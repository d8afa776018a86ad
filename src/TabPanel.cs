/*
 * Controls the bottom tab bar. Turning a toggle on sends its index as event 101. Other code can
 * select a tab (102), show or hide the register button (103) or shake it (111). The panel also
 * shows a trial-days tip that slides in and out, and it resets to the first tab on release.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TabPanel : BasePanel
{
	/// <summary>
	/// When false, toggle changes are not sent as tab events; OnRelease uses this to reset the tab
	/// silently.
	/// </summary>
	private bool isValidClick = true;
	public Button btnRegister;
	public Image ImgRegister;
	public Button btnRemind;
	public Vector3 ShakePos;
	/// <summary>
	/// The tip rests at originFreeDayPos, and clicks move it between targetFreeDayPos and
	/// backFreeDayPos.
	/// </summary>
	private Vector3 originFreeDayPos = new Vector3(117, 700, 0);
	private Vector3 targetFreeDayPos = new Vector3(334, 700, 0);
	private Vector3 backFreeDayPos = new Vector3(680, 700, 0);
	public Button btnFreeDayTip;
	public Text txtFreeDay;

	private List<Toggle> mToggleList;
	private bool isShowFreeDayTip = false;

	protected override void Awake()
	{
		base.Awake();
		Singleton<EventMgr>.GetInst().AddEventListener<int>(102, SetTabMenu);
		Singleton<EventMgr>.GetInst().AddEventListener<bool>(103, SetTabLogin);
		Singleton<EventMgr>.GetInst().AddEventListener(111, RemindBtnShake);
		mToggleList = new List<Toggle>(transform.GetComponentsInChildren<Toggle>());
		foreach (var item in mToggleList)
		{
			item.onValueChanged.AddListener(delegate (bool isOn)
			{
				if (isOn && isValidClick)
				{
					// The index is found from the toggle's name by searching mToggleList.
					Singleton<EventMgr>.GetInst().EventTrigger<int>(101, GetTabIndex(item.name));
				};
			});
		}

		if (btnRegister != null)
		{
			btnRegister.onClick.AddListener(delegate ()
			{
				Singleton<EventMgr>.GetInst().EventTrigger<int>(203, 1);
			});
		}
		if (btnRemind != null)
		{
			btnRemind.onClick.AddListener(delegate ()
			{
				RemindBtnShake();
			});
		}
		if (btnFreeDayTip != null)
		{
			btnFreeDayTip.onClick.AddListener(delegate ()
			{
				// Each click flips the tip between shown and hidden and moves it for 0.3 s.
				isShowFreeDayTip = !isShowFreeDayTip;
				if (isShowFreeDayTip)
				{
					btnFreeDayTip.GetComponent<RectTransform>().DOLocalMove(targetFreeDayPos, 0.3f);
				}
				else
				{
					btnFreeDayTip.GetComponent<RectTransform>().DOLocalMove(backFreeDayPos, 0.3f);
				}
			});
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		isValidClick = true;
		if (btnRegister != null)
		{
			// Register and remind buttons are only for users who are not logged in.
			btnRegister.gameObject.SetActive(!CUserInfoManager.instance.m_LoginStatus);
		}
		if (btnRemind != null)
		{
			btnRemind.gameObject.SetActive(!CUserInfoManager.instance.m_LoginStatus);
		}
		if (btnFreeDayTip != null)
		{
			if (CUserInfoManager.instance.m_LoginStatus && CUserInfoManager.instance.m_UserInfo.m_IsFree)
			{
				// Fractional days round up, so 2.3 shows as 3.
				int freeDay = Mathf.CeilToInt(CUserInfoManager.instance.m_UserInfo.m_FreeDay);
				txtFreeDay.text = string.Format("试用剩余{0}天", freeDay);
				btnFreeDayTip.gameObject.SetActive(true);
			}
			else
			{
				btnFreeDayTip.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < mToggleList.Count; i++)
		{
			// The Bag and My tabs respond only while a user is logged in.
			if (mToggleList[i].name.Equals("Bag") || mToggleList[i].name.Equals("My"))
			{
				mToggleList[i].interactable = CUserInfoManager.instance.m_LoginStatus;
			}
		}
	}

	public override void OnRelease()
	{
		base.OnRelease();
		isValidClick = false;
		mToggleList[0].isOn = true; //回归到默认状态，以便下次进入tab界面获得tab动画效果
		isValidClick = true;
		// Clearing the manager's index lets the next tab event open its panel even if it has the
		// same index.
		MonoSingleton<TabUIManager>.GetInst().ResetDefault();
		if (btnFreeDayTip != null)
		{
			isShowFreeDayTip = false;
			btnFreeDayTip.GetComponent<RectTransform>().anchoredPosition3D = originFreeDayPos;
		}
	}

	private void SetTabMenu(int index)
	{
		StartCoroutine(_wait(index));
	}

	IEnumerator _wait(int index)
	{
		// The toggle is set at the end of the frame rather than at once.
		yield return new WaitForEndOfFrame();
		mToggleList[index].isOn = true;
	}

	private int GetTabIndex(string tabName)
	{
		// Returns -1 when no toggle has that name.
		int result = -1;
		for (int i = 0; i < mToggleList.Count; i++)
		{
			if (mToggleList[i].name.Equals(tabName))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private void SetTabLogin(bool value)
	{
		if (btnRegister != null)
		{
			btnRegister.gameObject.SetActive(value);
		}
	}

	private void RemindBtnShake()
	{
		if (!CUserInfoManager.instance.m_LoginStatus && btnRegister != null)
		{
			// Shakes the register image, and only while the user is not logged in.
			ImgRegister.transform.DOShakePosition(1.2f, ShakePos, 10, 90, false, true);
		}
	}

	private void OnDestroy()
	{
		Singleton<EventMgr>.GetInst().RemoveEventListener<int>(102, SetTabMenu);
		Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(103, SetTabLogin);
		Singleton<EventMgr>.GetInst().RemoveEventListener(111, RemindBtnShake);
	}
}
