/*
 * Fills one subject page. It creates a HomePageSubjectItem for each info under this object,
 * initializes it, and passes the created items to the callback, which SRectPageSubject uses to
 * collect them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubjectPanelItem : MonoBehaviour
{
    void Start ()
    {
        
    }
    public void Init(List<CSubjectInfo> subjectInfoList, GameObject subjectPrefab, System.Action<List<HomePageSubjectItem>> SubjectAction)
    {
        int m_InfoCount = subjectInfoList.Count;
        List<HomePageSubjectItem> subjectItems = new List<HomePageSubjectItem>();
        for (int i = 0; i < m_InfoCount; i++)
        {
            HomePageSubjectItem homePageSubjectItem = UIHelper.AddUIChild(subjectPrefab, gameObject).GetComponent<HomePageSubjectItem>();
            // Copies without the component are skipped, so the list passed on can be shorter than
            // the info list. When the callback is null, the list is not passed anywhere.
            if (homePageSubjectItem != null)
            {
                homePageSubjectItem.cachedTransform.localScale = Vector3.one;
                homePageSubjectItem.Init(subjectInfoList[i]);

                // 添加数组依次排开
                subjectItems.Add(homePageSubjectItem);
            }
        }
        if (SubjectAction != null)
        {
            SubjectAction(subjectItems);
        }
    }
}
