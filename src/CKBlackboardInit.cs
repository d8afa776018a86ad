/*
 * Shows Big and hides Small at start; after each CKText change, sizes the text to the scroll
 * content width, rebuilds the layout immediately and scrolls back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CKBlackboardInit : MonoBehaviour
{
    public GameObject Big;

    public GameObject Small;

    public CKText cKText;

    public ScrollRect scrollRect;
    void Start()
    {
        Big.gameObject.SetActive(true);
        Small.gameObject.SetActive(false);
        cKText.OnTextChange = () =>
        {
            cKText.SetSize(scrollRect.content.rect.width, 0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
            scrollRect.verticalNormalizedPosition = 1f;
        };
    }
}
