/*
 * Shows one knowledge point under an expanded lesson. A click stores the point's id and name,
 * raises the enter-detail and page-index events and starts a record when the point is free, and
 * shows a purchase tip otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

public class PointItem : MonoBehaviour
{

	[SerializeField]
	private Text Text;

	[SerializeField]
	private RectTransform imageRecT;

	private Button button;

	public void InitPointItem(KnowledgePointInfo info, int page, Action<GameObject> callback = null, bool last = false)
	{
		Text.text = info.Name;

		// Uses the Button already on the object. If there is none, it adds one with no visual
		// transition.
		button = GetComponent<Button>();
		if (!GetComponent<Button>())
		{
			button = gameObject.AddComponent<Button>();
			button.transition = Selectable.Transition.None;
		}
		
		// Clearing first stops handlers from piling up if the item is initialized again.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			if(info.Free)
			{
				CUserInfoManager.instance.m_CurrKID = info.Id;
				CUserInfoManager.instance.m_CurrKnowledgeName = info.Name;
				CUserInfoManager.instance.m_RecordEnterKnowledgeType = eRecordEnterKnowledgeType.eClass;
				Singleton<EventMgr>.GetInst().EventTrigger<int>(EEvents.ENTER_KNOWLEDGE_DETAIL, info.Id);
				Singleton<EventMgr>.GetInst().EventTrigger<int>(EEvents.SEND_PAGEINDEX_TO_CONTENTINFO, page);
				Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.知识点界面,"书本进入知识点_"+info.Name,info.Id, true, false);
			}
			else
			{
				MonoSingleton<CommonTips>.GetInst().TipKnowleage("当前知识点非免费知识点\n请购买后观看");
			}
		});


		// The last point's image is squashed to half height. All other points keep full scale.
		imageRecT.localScale = last ? new Vector3(1, 0.5f, 1) : Vector3.one;

	    // The callback runs once for each point, before LessonItem runs it for the row.
	    if (callback != null)
	    {
	        callback(gameObject);
	    }
    }

}
