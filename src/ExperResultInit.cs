/*
 * Starts with Small shown and Big hidden; after each CKText change, sizes the text to the scroll
 * content width, rebuilds the layout immediately and scrolls back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExperResultInit : MonoBehaviour
{
    public GameObject Big;

    public GameObject Small;

    public CKText cKText;

    public ScrollRect scrollRect;
    void Start()
    {
        Big.gameObject.SetActive(false);
        Small.gameObject.SetActive(true);
        cKText.OnTextChange = () =>
        {
            cKText.SetSize(scrollRect.content.rect.width, 0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
            scrollRect.verticalNormalizedPosition = 1f;
        };
    }
}
