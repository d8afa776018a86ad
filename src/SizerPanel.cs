/*
 * Runs a filter panel that slides in, loads grade, category and book-model options, and shows them
 * as toggle items drawn from a pool. Events 704 and 705 remove or add a chosen option in a
 * separate selected strip. Confirm sends the checked items through event 706 with true, and Back
 * sends null with false. Init must run before OnEnter because it binds the components, builds the
 * pool and creates the slide tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Threading.Tasks;
using LitJson;

public class SizerPanel : BasePanel
{

	private ScrollRect m_SRect_Conditions;
	private RectTransform m_Rect_Primary;
	private RectTransform m_Rect_Junior;
	private RectTransform m_Rect_Senior;
	private RectTransform m_Rect_SubjectGrid;
	private RectTransform m_Rect_DebterGrid;
	private RectTransform m_Rect_SelectGrid;
	private Button m_Btn_Clear;
	private Button m_Btn_Ack;
	private RectTransform m_Rect_ButtonPool;
	private Button m_Btn_Back;

	/// <summary>
	/// Every option item currently placed in the five option groups. These are returned to the pool
	/// in FreeSizerItems.
	/// </summary>
	private List<SizerItem> m_SizerItems = new List<SizerItem>(100);
	/// <summary>
	/// Items shown in the selected strip; each holds a deep copy of the chosen info.
	/// </summary>
	private List<SizerItem> m_SelectItems = new List<SizerItem>(100);
	/// <summary>
	/// Infos from all three replies share this list; CreateItem filters it by type.
	/// </summary>
	private List<SizerInfo> m_SizerInfos = new List<SizerInfo>(100);
	/// <summary>
	/// The original infos that were chosen, kept in step with m_SelectItems and read by Confirm to
	/// build its record string.
	/// </summary>
	private List<SizerInfo> m_SelectInfos = new List<SizerInfo>(100);
	public SizerItem sizerItem;

	private ObjectPoolSystem.CObjectPoolManager<SizerItem> m_SizerPool;

	private void GetBindComponents(GameObject go)
	{
		ComponentAutoBindTool tool = go.GetComponent<ComponentAutoBindTool>();
		m_SRect_Conditions = tool.GetBindComponent<ScrollRect>(0);
		m_Rect_Primary = tool.GetBindComponent<RectTransform>(1);
		m_Rect_Junior = tool.GetBindComponent<RectTransform>(2);
		m_Rect_Senior = tool.GetBindComponent<RectTransform>(3);
		m_Rect_SubjectGrid = tool.GetBindComponent<RectTransform>(4);
		m_Rect_DebterGrid = tool.GetBindComponent<RectTransform>(5);
		m_Rect_SelectGrid = tool.GetBindComponent<RectTransform>(6);
		m_Btn_Clear = tool.GetBindComponent<Button>(7);
		m_Btn_Ack = tool.GetBindComponent<Button>(8);
		m_Rect_ButtonPool = tool.GetBindComponent<RectTransform>(9);
		m_Btn_Back = tool.GetBindComponent<Button>(10);
	}

	protected override void Awake()
	{
		base.Awake();
		// These listeners are removed again in OnDestroy.
		Singleton<EventMgr>.GetInst().AddEventListener<SizerInfo>(704, RemoveToSelect);
		Singleton<EventMgr>.GetInst().AddEventListener<SizerInfo>(705, AddToSelect);
	}

	public override void Init()
	{
		GetBindComponents(this.gameObject);
		RegisterUIEvents();
		m_SizerPool = new ObjectPoolSystem.CObjectPoolManager<SizerItem>();
		m_SizerPool.InitUIPool(sizerItem, 60, 80, m_Rect_ButtonPool.gameObject, "SizerItem");
		// The tween is created paused and not auto-killed. OnEnter plays it forward, and both
		// buttons play it backwards, so it is reused on each visit.
		Tweener tweener = this.thisRect.DOLocalMove(Vector3.zero, 0.3f, false);
		tweener.SetEase(Ease.InOutQuad);
		tweener.SetAutoKill(false);
		tweener.Pause();
		tweener.onComplete += () =>
		{
			m_SRect_Conditions.gameObject.SetActive(true);
			ResetLayout();
		}; ;
	}

	private void RegisterUIEvents()
	{
		m_Btn_Back.onClick.AddListener(async () =>
		{
			this.thisRect.DOPlayBackwards();
			// 300 ms matches the 0.3 s slide, so the next panel is pushed only after the slide-out
			// ends.
			await Task.Delay(300);
			Singleton<EventMgr>.GetInst().EventTrigger<List<SizerItem>, bool>(706, null, false);//cancel
			MonoSingleton<UIMgr>.GetInst().PushPanel("classpanel", true);
			Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.筛选界面, "退出筛选");
		});
		m_Btn_Ack.onClick.AddListener(async () =>
		{
			List<SizerItem> resultItems = new List<SizerItem>();
			for (int i = 0; i < m_SizerItems.Count; i++)
			{
				if (m_SizerItems[i].btnSizer.isOn)
				{
					resultItems.Add(m_SizerItems[i]);
				}
			}
			// Only items whose toggle is on are sent; selected-strip items are not in
			// m_SizerItems.
			Singleton<EventMgr>.GetInst().EventTrigger<List<SizerItem>, bool>(706, resultItems, true);//ack
			string str = "";
			int count = m_SelectInfos.Count;
			// Names are joined with "_", so A and B give "A_B", and no selection gives an empty
			// suffix.
			for (int i = 0; i < count; i++)
			{
				if (i < count - 1)
				{
					str = str + m_SelectInfos[i].name + "_";
				}
				else
				{
					str = str + m_SelectInfos[i].name;
				}
			}
			Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.筛选界面, "已选择关键字_" + str);
			this.thisRect.DOPlayBackwards();
			await Task.Delay(300);
			MonoSingleton<UIMgr>.GetInst().PushPanel("classpanel", true);
		});
		m_Btn_Clear.onClick.AddListener(RemoveAllToSelect);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		this.thisRect.DOPlayForward();
		// The selection is cleared first, while the old option items still exist to be unchecked.
		// Then every item is returned to the pool.
		RemoveAllToSelect();
		FreeSizerItems();
		// The option view stays hidden until the slide-in finishes and its completion handler
		// shows it.
		m_SRect_Conditions.gameObject.SetActive(false);
		Singleton<PostMgr>.GetInst().GetGrade((JsonData json) =>
		{
			GetGradeData(json);
		});
		Singleton<PostMgr>.GetInst().GetCategoryList((JsonData json) =>
		{
			GetData(json, SizerType.Category);
		});
		Singleton<PostMgr>.GetInst().GetBookModel((JsonData json) =>
		{

			GetData(json, SizerType.Semester);
		});

	}

	private void GetData(JsonData json, SizerType type)
	{
		// A non-zero code shows a tip with the server message and adds nothing.
		if (int.Parse(json.TryParse("code")) != 0)
		{
			MonoSingleton<CommonTips>.GetInst().ShowTips(string.Format("请求数据：{0}", json.TryParse("message")), true);
			return;
		}
		int count = json["data"].Count;
		JsonData data = json["data"];

		for (int i = 0; i < count; i++)
		{
			SizerInfo info = new SizerInfo();
			int.TryParse(data[i].TryParse("Id"), out info.id);
			info.name = data[i].TryParse("Name");
			info.sType = type;
			m_SizerInfos.Add(info);
		}
		// Only infos of this call's type become items, so options from the other replies in the
		// shared list are not created twice.
		CreateItem(m_SizerInfos, type);

	}

	private void GetGradeData(JsonData json)
	{
		if (int.Parse(json.TryParse("code")) != 0)
		{
			MonoSingleton<CommonTips>.GetInst().ShowTips(string.Format("请求数据：{0}", json.TryParse("message")), true);
			return;
		}
		int count = json["data"].Count;
		JsonData data = json["data"];
		for (int i = 0; i < count; i++)
		{
			SizerInfo info = new SizerInfo();
			int.TryParse(data[i].TryParse("Id"), out info.id);
			info.name = data[i].TryParse("Name");
			int id;
			int.TryParse(data[i].TryParse("ParentId"), out id);
			// Entries with ParentId 0 are skipped. The rest are sorted into the three grade groups
			// by their parent id.
			if (id != 0)
			{
				info.sType = GetType(id);
				m_SizerInfos.Add(info);
			}
		}
		CreateItem(m_SizerInfos, SizerType.Primary);
		CreateItem(m_SizerInfos, SizerType.Junior);
		CreateItem(m_SizerInfos, SizerType.Senior);
	}

	private SizerType GetType(int id)
	{
		switch (id)
		{
			case 13: return SizerType.Primary;
			case 14: return SizerType.Junior;
			case 15: return SizerType.Senior;

		}
		// Parent ids other than 13, 14 and 15 fall into the Senior group.
		return SizerType.Senior;
	}


	public override void OnExit()
	{
		base.OnExit();
	}

	private void CreateItem(List<SizerInfo> infos, SizerType type)
	{
		int count = infos.Count;
		for (int i = 0; i < count; i++)
		{

			if (infos[i].sType == type)
			{
				SizerItem item = m_SizerPool.Allocate();
				item.InitSizerItem(infos[i]);
				switch (infos[i].sType)
				{
					case SizerType.Primary:
						item.transform.SetParent(m_Rect_Primary);
						break;
					case SizerType.Junior:
						item.transform.SetParent(m_Rect_Junior);
						break;
					case SizerType.Senior:
						item.transform.SetParent(m_Rect_Senior);
						break;
					case SizerType.Category:
						item.transform.SetParent(m_Rect_SubjectGrid);
						break;
					case SizerType.Semester:
						item.transform.SetParent(m_Rect_DebterGrid);
						break;
					case SizerType.Select:
						item.transform.SetParent(m_Rect_SelectGrid);
						break;
				}
				m_SizerItems.Add(item);
			}
		}
		// Groups change size as items are added, so the content layout is rebuilt at once.
		ResetLayout();
	}

	private void FreeSizerItems()
	{
		if (m_SizerItems.Count > 0)
		{
			for (int i = m_SizerItems.Count - 1; i >= 0; i--)
			{
				m_SizerPool.Free(m_SizerItems[i]);
			}
		}
		m_SizerInfos.Clear();
		m_SelectInfos.Clear();
		m_SizerItems.Clear();
	}

	private void ResetLayout()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_SRect_Conditions.transform.Find("Viewport/Content") as RectTransform);
	}

	private void RemoveToSelect(SizerInfo info)
	{

		// Matching is by name, so every option with that name is unchecked. Only the last matching
		// strip item is freed, and the method returns after it.
		for (int i = m_SizerItems.Count - 1; i >= 0; i--)
		{
			if (m_SizerItems[i].myinfo.name.Equals(info.name))
			{
				m_SizerItems[i].btnSizer.isOn = false;
			}
		}
		for (int i = m_SelectItems.Count - 1; i >= 0; i--)
		{
			if (info.name.Equals(m_SelectItems[i].myinfo.name))
			{
				m_SizerPool.Free(m_SelectItems[i]);
				m_SelectItems.RemoveAt(i);
				RemoveSelectInfos(info);
				return;
			}
		}
	}

	private void RemoveSelectInfos(SizerInfo info)
	{
		for (int i = m_SelectInfos.Count - 1; i >= 0; i--)
		{
			if (m_SelectInfos[i].name.Equals(info.name))
			{
				m_SelectInfos.RemoveAt(i);
				return;
			}
		}
	}

	private void AddToSelect(SizerInfo info)
	{
		// Duplicates, as judged by List.Contains, are logged and ignored.
		if (m_SelectInfos.Contains(info))
		{
			Debug.Log("请勿重复选取");
			return;
		}
		// A copy is changed to the Select type so the original info keeps its own group type.
		SizerInfo newInfo = CopyObjHelper.DeepCopy(info);
		newInfo.sType = SizerType.Select;
		SizerItem item = m_SizerPool.Allocate();
		item.btnSizer.isOn = true;
		item.InitSizerItem(newInfo);
		m_SelectInfos.Add(info);
		m_SelectItems.Add(item);
		item.transform.SetParent(m_Rect_SelectGrid);
		// The newest choice appears first in the strip.
		item.transform.SetAsFirstSibling();
		ResetLayout();
	}

	private void RemoveAllToSelect()
	{
		// The scan walks backwards over the strip's children, so unvisited indices stay valid if
		// freeing an item detaches it. Any child without a SizerItem is skipped.
		for (int i = m_Rect_SelectGrid.childCount - 1; i >= 0; i--)
		{
			SizerItem item = m_Rect_SelectGrid.GetChild(i).GetComponent<SizerItem>();
			if (item)
			{
				m_SizerPool.Free(item);
				m_SelectItems.Remove(item);
				RemoveSelectInfos(item.myinfo);
			}
		}
		for (int i = m_SizerItems.Count - 1; i >= 0; i--)
		{
			m_SizerItems[i].btnSizer.isOn = false;
		}

	}

	private void OnDestroy()
	{
		Singleton<EventMgr>.GetInst().RemoveEventListener<SizerInfo>(704, RemoveToSelect);
		Singleton<EventMgr>.GetInst().RemoveEventListener<SizerInfo>(705, AddToSelect);
	}
}
