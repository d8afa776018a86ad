using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Scales and swaps sprites of chapter titles by where the scroller sits between two neighbouring
/// pages.
/// </summary>
public class SRectPageScale : SRectPage
{
	protected ChapterTitle[] items;
    //current page's size 
	public float currentScale = 1.0f;
    // other page's size
    public float otherScale = 0.6f;

    //current page's sprite
    public Sprite currSpr;
    //other page's sprite
    public Sprite otherSpr;

    //The smaller page index between the two pages
    public int lastPage = 0;
    //The bigger page index between the two pages
    public int nextPage = 0;

    public override void Init(Action<int> callback = null)
    {
        base.Init(callback);

        // Requires content to have at least pageCount children, each with a ChapterTitle.
        items = new ChapterTitle[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            items[i] = content.GetChild(i).gameObject.GetComponent<ChapterTitle>();
        }

        if (items.Length > 0)
        {
            items[0].SetSprite(currSpr);
        }
        
        rect.onValueChanged.AddListener(delegate (Vector2 a)
        {
            if (pages != null && pages.Length > 0)
            {
                // the amount of pages is one, return
                if (pageCount == 1)
                    return;

                ListenerScale(); 
            }
        });
        
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Listens the scale.
    /// </summary>
    public void ListenerScale()
    {
        // find the smaller page index
        for (int i = 0; i < pages.Length; i++)
        {
            // Assumes pages ascends; if the position is below pages[0], lastPage keeps its value
            // from the previous call.
            if (pages[i] <= rect.horizontalNormalizedPosition)
            {
                lastPage = i;
            }
        }

        // find the bigger page index
        for (int i = 0; i < pages.Length; i++)
        {
            // At or past the final page nothing qualifies and nextPage keeps its previous value.
            if (pages[i] > rect.horizontalNormalizedPosition)
            {
                nextPage = i;
                break;
            }
        }

        // The two index is same, the value of rect.horizontalNormalizedPosition is equal to pages[currentPage],return
        if (nextPage == lastPage)
        {
            return;
        }

        // Lerp 0~1 scale rate , the more lerp near to 1 , the more size is similar to the current scale
        // the more lerp near to 0 , the more zie is similar to the other scale 
        float lerp = (rect.horizontalNormalizedPosition - pages[lastPage]) / (pages[nextPage] - pages[lastPage]);

        // by lerp, interpolate last element
        items[lastPage].transform.localScale = Vector3.Lerp(Vector3.one * currentScale, Vector3.one * otherScale, lerp);
        items[lastPage].SetSprite(otherSpr);

        // by lerp, interpolate next element
        items[nextPage].transform.localScale = Vector3.Lerp(Vector3.one * currentScale, Vector3.one * otherScale, 1 - lerp);
        // Set before currentPage's sprite, so when currentPage is one of these two it still ends
        // up with currSpr.
        items[nextPage].SetSprite(otherSpr); 

        // every frame , current page is currentScale
        items[currentPage].SetSprite(currSpr);
        
        // others is otherScale
        for (int k = 0; k < items.Length; k++)
        {
            if (k != lastPage && k != nextPage)
            {
                items[k].transform.localScale = Vector3.one * otherScale;
                items[k].SetSprite(otherSpr);
            }
        }
    }


    public override void OnEndDrag(BaseEventData eventData)
    {
            base.OnEndDrag(eventData);
    }

}
