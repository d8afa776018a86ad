/*
 * Builds one chapter's lesson page: for each entry in info.Linfos it adds a copy of m_LessonItem
 * under m_RectContent and initializes it with the page index and callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChapterContent : MonoBehaviour
{
    public GameObject m_LessonItem;
    [SerializeField] RectTransform m_RectContent;
    private ScrollRect m_SRectView;

    private void Awake()
    {
        m_SRectView = GetComponentInChildren<ScrollRect>();
    }

    public void InitChapterContent(ChapterInfo info, int page, Action<GameObject> callback = null)
    {
        for (int i = 0; i < info.Linfos.Count; i++)
        {
            UIHelper.AddUIChild(m_LessonItem.gameObject, m_RectContent.gameObject).GetComponent<LessonItem>().InitLessonItem(info.Linfos[i], page, callback);
        }
    }
}
