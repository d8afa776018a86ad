/*
 * Hands a drag that starts on this ScrollRect over to otherSR when the drag's direction does not
 * match this view's axis. At drag start the larger movement axis is compared with this view's
 * horizontal setting. On a mismatch this view is disabled, and the begin, drag and end events go
 * to otherSR until the drag ends and this view is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomePageScrollRect : MonoBehaviour
{
    public ScrollRect otherSR;
    public ScrollRect thiSR;

    private bool scrollOther = false;
    private bool scrollOtherHorizontally = false;

    void Awake()
    {
        thiSR = thiSR != null ? thiSR : GetComponent<ScrollRect>();
        scrollOtherHorizontally = thiSR.horizontal;
        UIEventListener.Bind(thiSR.gameObject).onBeginDrag += OnBeginDrag;
        UIEventListener.Bind(thiSR.gameObject).onDrag += OnDrag;
        UIEventListener.Bind(thiSR.gameObject).onEndDrag += OnEndDrag;
    }

    void OnBeginDrag(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;
        // Moving 30 right and 80 up from the press point gives x 30 and y 80: a horizontal view
        // hands the drag off, a vertical one keeps it. Equal values never hand off.
        var x = Mathf.Abs(ped.position.x - ped.pressPosition.x);
        var y = Mathf.Abs(ped.position.y - ped.pressPosition.y);

        if (scrollOtherHorizontally)
        {
            if (y > x)
            {
                scrollOther = true;
                thiSR.enabled = false;
                otherSR.OnBeginDrag(ped);
            }
        }
        else
        {
            if (y < x)
            {
                scrollOther = true;
                thiSR.enabled = false;
                otherSR.OnBeginDrag(ped);
            }
        }
    }
    void OnDrag(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;
        if (scrollOther)
            otherSR.OnDrag(ped);
    }
    void OnEndDrag(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;
        if (scrollOther)
        {
            scrollOther = false;
            thiSR.enabled = true;
            otherSR.OnEndDrag(ped);
        }
    }
}
