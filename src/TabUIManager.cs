/*
 * Opens the home, bag or user panel for the tab index in event 101 and records the switch. It
 * ignores a repeat of the current index until ResetDefault clears it.
 */
using DG.Tweening;
using UnityEngine;

public class TabUIManager : MonoSingleton<TabUIManager>
{
	/// <summary>
	/// -1 means no tab is current, so any index is handled.
	/// </summary>
	private int currentIndex = -1;

	private void Start()
	{
		Singleton<EventMgr>.GetInst().AddEventListener<int>(101, MainTabMenuOnChange);
	}

	public void ResetDefault()
	{
		currentIndex = -1;
	}

	private void MainTabMenuOnChange(int index)
	{
		if (currentIndex == index)
		{
			return;
		}
		currentIndex = index;
		string pageName = "";
		switch (index)
		{
			case 0:
				MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr, true);
				pageName = "首页";
				break;
			case 1:
				MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.BookBagPanelStr, true);
				pageName = "书包";
				break;
			case 2:
				MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel", true);
				pageName = "我的";
				break;
		}
		Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.切换界面, pageName);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Singleton<EventMgr>.GetInst().RemoveEventListener<int>(101, MainTabMenuOnChange);
	}
}
