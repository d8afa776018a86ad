/*
 * Builds one labelled group of grade entries. Init sets the group title, clones the template once
 * per listed GradeItemInfo into the container, initialises each clone and registers it with the
 * given panel. It then rebuilds the layout at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GradeItemRoot : MonoBehaviour
{
    public Text GradeTypeName;
    public GameObject GradeItemPrefab;
    public Transform GradeItemContainer;

    public RectTransform content;
    void Awake()
    {
        if (GradeItemPrefab != null)
        {
            // Hides the template itself, which stays in the scene; Init makes its entries by
            // cloning it.
            GradeItemPrefab.SetActive(false);
        }
    }
    void Start()
    {
    }

    public void Init(GradeItemRootInfo info_, ChangeGradePanel panel)
    {
        GradeTypeName.text = info_.m_name;
        if (GradeItemPrefab != null)
        {
            for (int i = 0; i < info_.gradeItemInfoList.Count; i++)
            {
                GameObject o = UIHelper.AddUIChild(GradeItemPrefab, GradeItemContainer.gameObject, true);
                if (o != null)
                {
                    GradeItem item = o.GetComponent<GradeItem>();
                    if (item != null && info_.gradeItemInfoList[i] != null)
                    {
                        item.Init(info_.gradeItemInfoList[i]);

                        // Null clones, clones without a GradeItem component and null entries are
                        // skipped and not added to the panel's list.
                        panel.GradeItemList.Add(item);
                    }
                }
            }

            // Recomputes the content size straight away so the new children are measured in this
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(content);
        }
    }
}
