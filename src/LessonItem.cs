/*
 * Builds one lesson row of a chapter list. A lesson marked LastNode is a leaf: clicking it opens
 * the knowledge point when it is free, or shows a purchase tip. Any other lesson spawns one
 * PointItem per entry in KInfos under the grid and precomputes its expanded height. Clicks on its
 * text or its triangle then call ExpandAndRetract, which resizes the row and rebuilds the layout.
 * Every row starts collapsed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class LessonItem : MonoBehaviour
{
	/// <summary>
	/// Expanded height of the row, worked out in InitLessonItem and used by ExpandAndRetract.
	/// </summary>
	public float m_ItemHeight;

	private float m_PointHeight = 130f;		//扩展的item中的每一小项的高度,pointitem预制体的sizeDelta.y
	private float m_lessonHight;

	public RectTransform m_GridTrans;
	public RectTransform m_ThisTrans;	//Lesson本身的rect

	public Button m_btnHtis;

	public RectTransform m_LessonContent;	//知识点item里的content
	public RectTransform m_ChaterContRect;  //章节列表的Content的rect


	public Image m_Icon;
	public Image m_Trangle;
	public Text TxtName;
	public Text TxtDescr;

	public GameObject m_Pointitem;

	public Image line;

	public Sprite isLockSpr;
	public Sprite unLockSpr;

	public Sprite upSpr;
	public Sprite downSpr;

	public void InitLessonItem(LessonInfo info, int page, Action<GameObject> callback = null)
	{
        // Both heights are measured from the prefabs, so the 130 default only holds until the
        // first init.
        m_PointHeight = m_Pointitem.GetComponent<RectTransform>().sizeDelta.y;
        m_lessonHight = gameObject.GetComponent<RectTransform>().sizeDelta.y;

        //改子物体大小
        float width = m_LessonContent.GetComponent<RectTransform>().sizeDelta.x;
        // The inner content keeps the collapsed row height.
        m_LessonContent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, m_lessonHight);

        //图标的点击事件
        m_btnHtis.onClick.RemoveAllListeners();
		// Leaf lessons return early, so they get no point children and no expand toggle.
		if (info.LastNode)
		{
			m_btnHtis.onClick.AddListener(() =>
			{
				if(info.Free)
				{

					Debug.Log(string.Format("当前知识点ID{0}________NAME:{1}", info.Id, info.Name));
					CUserInfoManager.instance.m_CurrKID = info.ID;
					CUserInfoManager.instance.m_RecordEnterKnowledgeType = eRecordEnterKnowledgeType.eClass;
					CUserInfoManager.instance.m_CurrKnowledgeName = info.Name;
					Singleton<EventMgr>.GetInst().EventTrigger<int>(EEvents.ENTER_KNOWLEDGE_DETAIL, info.Id);
					// Sends the page index along with the knowledge id so listeners can tell which
					// chapter page the entry came from.
					Singleton<EventMgr>.GetInst().EventTrigger<int>(EEvents.SEND_PAGEINDEX_TO_CONTENTINFO, page);
					Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.知识点界面, "书本进入知识点_" + info.Name, info.ID, true, false);
				}
				else
				{
					MonoSingleton<CommonTips>.GetInst().TipKnowleage("当前知识点非免费知识点\n请购买后观看");
				}
			});

			m_Trangle.sprite = null;
			TxtName.text = info.Name;
			TxtDescr.text = info.Description;

			m_GridTrans.gameObject.SetActive(false);
			// A leaf row never grows past its collapsed height.
			m_ThisTrans.sizeDelta = new Vector2(m_ThisTrans.sizeDelta.x, m_lessonHight);
			m_Icon.sprite = info.Free ? unLockSpr : isLockSpr;

		    if (callback != null)
		    {
                callback(gameObject);
            }

			return;
		}

		// Only the final point gets last set to true.
		for (int i = 0; i < info.KInfos.Count; i++)
		{
			GameObject go = UIHelper.AddUIChild(m_Pointitem, m_GridTrans.gameObject);

			bool last = i == info.KInfos.Count - 1;
			go.GetComponent<PointItem>().InitPointItem(info.KInfos[i], page, callback, last);
		}

		m_Trangle.transform.localEulerAngles = Vector3.zero;

		// Adds one spare point slot to the point children and the row's current height. For
		// example, three points of 130 in a 100-high row give 4 * 130 + 100 = 620.
		m_ItemHeight = (m_GridTrans.childCount + 1) * m_PointHeight + m_ThisTrans.sizeDelta.y;
		m_ThisTrans.sizeDelta = new Vector2(m_ThisTrans.sizeDelta.x, m_ItemHeight);

		//文本点击时的事件监听
		m_btnHtis.onClick.AddListener(() =>
		{
			ExpandAndRetract();
		});

		//trangle图标的点击事件
		m_Trangle.GetComponent<Button>().onClick.AddListener(() =>
		{
			ExpandAndRetract();
		});

		TxtName.text = info.Name;
		TxtDescr.text = info.Description;
		// The grid is hidden, so the first click expands the row.
		m_GridTrans.gameObject.SetActive(false);

		m_ThisTrans.sizeDelta = new Vector2(m_ThisTrans.sizeDelta.x, m_lessonHight);

		m_Icon.sprite = info.Free ? unLockSpr : isLockSpr;

	    // Any callback gets the row after its points, since each PointItem already invoked it in
	    // the loop above.
	    if (callback != null)
	    {
	        callback(gameObject);
	    }
    }

    /// <summary>
    /// 点击item扩展与收缩，改item的高度
    /// </summary>
    public void ExpandAndRetract()
	{
		// The grid's active state is the only record of whether the row is expanded.
		if (m_GridTrans.gameObject.activeSelf)
		{
			m_GridTrans.gameObject.SetActive(false);
			line.gameObject.SetActive(false);
			m_ThisTrans.sizeDelta = new Vector2(m_ThisTrans.sizeDelta.x, m_lessonHight);
			m_Trangle.sprite = downSpr;

			// Collapsing tweens the triangle back to zero rotation over 0.2 seconds.
			m_Trangle.transform.DOLocalRotate(Vector3.zero, 0.2f);
		}
		else
		{
			m_GridTrans.gameObject.SetActive(true);
			line.gameObject.SetActive(true);
			m_ThisTrans.sizeDelta = new Vector2(m_ThisTrans.sizeDelta.x, m_ItemHeight);
			m_Trangle.sprite = upSpr;

			// Expanding does the same over 0.4 seconds.
			m_Trangle.transform.DOLocalRotate(Vector3.zero, 0.4f);
		}

		// The chapter content and this row's parent are rebuilt at once, so the event raised next
		// sees the new positions in the same frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_ChaterContRect);
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent as RectTransform);
		Singleton<EventMgr>.GetInst().EventTrigger(EEvents.FRESH_CHAPTERITEM_POSITIONINFO);
	}
}
