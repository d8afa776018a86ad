using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A horizontal scroll view that snaps to pages: the content's shown children are the pages.
/// Releasing a drag settles on the nearest page and reports it through OnPageChange; ScrollToPage
/// moves there without reporting, so two pagers can drive each other.
/// </summary>
public class SRectPage : MonoBehaviour
{
    private const float SnapSpeed = 10f;

    public ScrollRect rect;
    public Transform content;
    public float[] pages = new float[0];
    public int pageCount;
    public int currentPage;
    public Action<int> OnPageChange;

    private bool isMoving;

    protected virtual void Start()
    {
        UIEventListener.Bind(gameObject).onEndDrag += OnEndDrag;
    }

    private void FindParts()
    {
        if (rect == null)
        {
            rect = GetComponent<ScrollRect>();
        }
        if (content == null && rect != null)
        {
            content = rect.content;
        }
    }

    /// <summary>
    /// Counts the pages shown now and starts on the first; callback hears the page a drag lands on.
    /// </summary>
    public virtual void Init(Action<int> callback = null)
    {
        FindParts();
        OnPageChange = callback;
        pageCount = 0;
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).gameObject.activeSelf)
            {
                pageCount++;
            }
        }
        pages = new float[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            pages[i] = pageCount > 1 ? (float)i / (pageCount - 1) : 0f;
        }
        OnReset();
    }

    public void ScrollToPage(int page)
    {
        if (pages.Length == 0)
        {
            return;
        }
        currentPage = Mathf.Clamp(page, 0, pages.Length - 1);
        isMoving = true;
    }

    protected virtual void Update()
    {
        if (!isMoving)
        {
            return;
        }
        float position = rect.horizontalNormalizedPosition;
        float target = pages[currentPage];
        if (Mathf.Abs(position - target) < 0.001f)
        {
            rect.horizontalNormalizedPosition = target;
            isMoving = false;
        }
        else
        {
            rect.horizontalNormalizedPosition = Mathf.Lerp(position, target, SnapSpeed * Time.deltaTime);
        }
    }

    public virtual void OnEndDrag(BaseEventData eventData)
    {
        if (pages.Length == 0)
        {
            return;
        }
        float position = rect.horizontalNormalizedPosition;
        int nearest = 0;
        for (int i = 1; i < pages.Length; i++)
        {
            if (Mathf.Abs(pages[i] - position) < Mathf.Abs(pages[nearest] - position))
            {
                nearest = i;
            }
        }
        ScrollToPage(nearest);
        OnPageChange?.Invoke(currentPage);
    }

    /// <summary>
    /// Back to the first page at once.
    /// </summary>
    public void OnReset()
    {
        currentPage = 0;
        isMoving = false;
        if (rect != null)
        {
            rect.horizontalNormalizedPosition = 0f;
        }
    }
}
