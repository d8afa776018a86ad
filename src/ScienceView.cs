/*
 * Runs a five-slot horizontal carousel over items cloned from ItemPool's children, with slot 2 of
 * Content as the enlarged centre whose clip plays. Awake starts the AudioText clip, clones five
 * items and styles the centre. A swipe of more than 50 pixels starts a coroutine that tweens
 * Content 200 units, shrinks the old centre and grows its neighbour, waits for three tweens, snaps
 * Content back, shifts center and calls ReLoadItemLeft or ReLoadItemRight, which swap an edge item
 * for the next pool item and play AS[center]. The move flag blocks swipes during a move, while
 * first and center track wrap-around.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ScienceView : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {
    public GameObject Content;
    public GameObject Audios;
    public GameObject ItemPool;
    public GameObject AudiosMain;
    public GameObject AudioText;
    /// <summary>
    /// Becomes 1 when center wraps from 19 to 0 going left; after that a right swipe is allowed at
    /// center 0 and ReLoadItemRight takes wrapped pool indices.
    /// </summary>
    private int first = 0;
    AudioSource[] AS;
    Vector3 down;
    Vector3 up;
    /// <summary>
    /// Index of the centred item into ItemPool's children and into AS; starts at 0.
    /// </summary>
    int center;
    bool move;
    void Awake() {
        AS = Audios.GetComponentsInChildren<AudioSource>();
        AudiosMain.GetComponent<AudioSource>().clip= AudioText.GetComponent<AudioSource>().clip;
        AudiosMain.GetComponent<AudioSource>().Play();
        // GetComponentInChildren<RectTransform>() returns the object's own RectTransform when it
        // has one, so GetChild indexes direct children. Slots 0 and 1 get copies of the last pool
        // child, and with center 0 slots 2 to 4 get pool children 0 to 2.
        for (int i = 0; i < 5; i++)
        {
            Transform item;

            if (i < 2)
            {
                item = Instantiate(ItemPool.GetComponentInChildren<RectTransform>().GetChild(ItemPool.GetComponent<RectTransform>().childCount - 1));
            }
            else
            {
                item = Instantiate(ItemPool.GetComponentInChildren<RectTransform>().GetChild(center + i-2));
            }

            item.transform.SetParent(Content.GetComponent<RectTransform>(), false);

            item.gameObject.SetActive(true);
        }
        // Only the centre starts enlarged and opaque; the other slots keep the pool item's look.
        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.localPosition = new Vector2(0, 45);
        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 255);
        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Text>().color = new Color(0,0,0,1);
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Uses Input.mousePosition, in screen pixels, rather than eventData.
        down=Input.mousePosition;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.LogError(down.x-up.x);
        up = Input.mousePosition;
        // A positive difference means the pointer moved left, which advances to the next item.
        if (down.x - up.x > 50 && !move)
        {
           StartCoroutine(MoveContentLeft2());
        }
        if (down.x - up.x < -50)
        {
            Debug.LogError(move);
            // Before the first wrap, a right swipe at center 0 is refused; after it, center 0 may
            // move right to -1.
            if (first == 1)
            {
                if (!move)
                {
                    StartCoroutine(MoveContentRight2());
                }
            }
            else
            {
                if (center > 0 && !move)
                {
                    StartCoroutine(MoveContentRight2());
                }
            }
        }
    }
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    }
    void ReLoadItemLeft()
    {
        // Runs after center++. Destroy takes effect at the end of the frame, so the removed slot
        // still counts as child 0 here; with the new item appended, child 2 is the old centre and
        // child 3 the new one.
        Destroy(Content.GetComponentInChildren<RectTransform>().GetChild(0).gameObject);
        int i = 0;
        // Appends the pool item two past the new centre, e.g. center 16 appends child 18, while
        // from 17 up it wraps: center 17 appends child 0.
        if (center >= 17)
        {
            i = center - 17;
            // Reaching 19 appends pool child 2, marks the wrap and resets center to 0 before
            // AS[center] is read.
            if (center == 19)
            {
                first = 1;
                center = 0;
            }
        }
        else
        {
            i = center + 2;
        }
        Debug.LogError(AS[center].name);
        AudiosMain.GetComponent<AudioSource>().clip = AS[center].clip;
        AudiosMain.GetComponent<AudioSource>().Play();
        Transform item = Instantiate(ItemPool.GetComponentInChildren<RectTransform>().GetChild(i));

        item.transform.SetParent(Content.GetComponent<RectTransform>(), false);

        item.gameObject.SetActive(true);

        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Text>().color = new Color32(0, 0, 0, 255);
        Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Text>().fontSize = 35;
        Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
    }

    void ReLoadItemRight()
    {
        // Runs after center--. The destroyed slot 4 is last, and SetAsFirstSibling puts the new
        // item at index 0, so child 3 is the old centre and child 2 the new one.
        Destroy(Content.GetComponentInChildren<RectTransform>().GetChild(4).gameObject);
        int i = 0;
        if (first == 1)
        {
            // After a wrap, a center below 2 maps to pool child 17+center, e.g. 1 gives 18, and -1
            // gives 16 with center then set to 18. Otherwise the item two before the new centre is
            // used, e.g. center 5 gives child 3.
            if (center<2 )
            {
                i =  17+center;
                if (center == -1)
                {
                   center =  18;
                }
                   
            }
            else
            {
                    i = center-2;
            }
        }
        else
        {
            if (center < 2)
            {
                
                   // Before any wrap, center 0 or 1 prepends pool child 19.
                   i = 19;
            
            }
            else
            {
                i = center - 2;
            }
        }
        Debug.LogError(AS[center].name);
        AudiosMain.GetComponent<AudioSource>().clip = AS[center].clip;
        AudiosMain.GetComponent<AudioSource>().Play();
        Transform item = Instantiate(ItemPool.GetComponentInChildren<RectTransform>().GetChild(i));

        item.transform.SetParent(Content.GetComponent<RectTransform>(), false);

        Debug.LogError(item.name);
        item.SetAsFirstSibling();
        item.gameObject.SetActive(true);
        Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
       Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Text>().color = new Color32(0, 0, 0, 255);
        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Text>().fontSize = 35;
        Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
    }
    IEnumerator MoveContentLeft2()
    {
        // Runs only while center is below 20; move is cleared only after the rebuild.
        if (center < 20)
        {
            move = true;
            bool ContentBool= false;
            bool OldBool = false;
            bool NewBool = false;

            // Only these three onComplete callbacks are waited on; the fades and scales share the
            // same 0.5 s duration.
            Content.transform.DOLocalMove(new Vector3(-200, 0, 0), 0.5f).onComplete = delegate ()
            {
                ContentBool = true;
            };

            // The old centre image rises to y 95, fades to 0.176 alpha and halves in size, while
            // child 3's image moves to y 45, fades in and doubles.
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.DOLocalMove(new Vector3(0, 95, 0), 0.5f).onComplete=delegate ()
            {
                OldBool = true;
            };
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().DOFade(0.176f, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.DOScale(0.5f, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Text>().DOFade(0.5f, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().transform.DOLocalMove(new Vector3(0, 45, 0), 0.5f).onComplete=delegate ()
            {
                NewBool = true;
            };
            Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().DOFade(1, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().transform.DOScale(2, 0.5f);
            Debug.LogError(Content.GetComponentInChildren<RectTransform>().GetChild(3).name);
            Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Text>().DOFade(1, 0.5f);
            
            
            // Polls once per fixed update until all three tweens report completion.
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (!ContentBool||!OldBool||!NewBool);
           

            // Snapping Content back while the edge items are swapped makes the shift permanent:
            // each item ends one slot left of where it started.
            Content.transform.localPosition = new Vector3(0, Content.transform.localPosition.y, Content.transform.localPosition.z);
            center++;
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.localPosition = new Vector3(0, 95, 0);
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.DOScale(1, 0);
            Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().transform.localPosition = new Vector3(0, 45, 0);
            Content.GetComponentInChildren<RectTransform>().GetChild(3).GetComponentInChildren<Image>().transform.DOScale(1, 0);
            ReLoadItemLeft();
            move = false;
        }
    }

    IEnumerator MoveContentRight2()
    {
        // Mirrors MoveContentLeft2 with a +200 shift, growing child 1 as the new centre.
        if (center >-1)
        {
            move = true;

            bool ContentBool = false;
            bool OldBool = false;
            bool NewBool = false;
            Content.transform.DOLocalMove(new Vector3(200, 0, 0), 0.5f).onComplete = delegate ()
            {
                ContentBool = true;
            };

            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.DOLocalMove(new Vector3(0, 95, 0), 0.5f).onComplete=delegate(){
            OldBool = true;
            };
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().DOFade(0.176f, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.DOScale(0.5f, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Text>().DOFade(0.176f, 0.5f);

            Content.GetComponentInChildren<RectTransform>().GetChild(1).GetComponentInChildren<Image>().transform.DOLocalMove(new Vector3(0, 45, 0), 0.5f).onComplete=delegate(){
                NewBool = true;
            };
            Content.GetComponentInChildren<RectTransform>().GetChild(1).GetComponentInChildren<Image>().DOFade(1, 0.5f);
            Content.GetComponentInChildren<RectTransform>().GetChild(1).GetComponentInChildren<Image>().transform.DOScale(2, 0.5f);
           
            Content.GetComponentInChildren<RectTransform>().GetChild(1).GetComponentInChildren<Text>().DOFade(1, 0.5f);
            
           
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (!ContentBool||!OldBool||!NewBool);
            Content.transform.localPosition = new Vector3(0, Content.transform.localPosition.y, Content.transform.localPosition.z);
            // Can reach -1 when first is 1; ReLoadItemRight maps that to 18.
            center--;
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.localPosition = new Vector3(0, 95, 0);
            Content.GetComponentInChildren<RectTransform>().GetChild(2).GetComponentInChildren<Image>().transform.DOScale(1, 0);
            Content.GetComponentInChildren<RectTransform>().GetChild(1).GetComponentInChildren<Image>().transform.localPosition = new Vector3(0, 45, 0);
            Content.GetComponentInChildren<RectTransform>().GetChild(1).GetComponentInChildren<Image>().transform.DOScale(1, 0);
            ReLoadItemRight();
            move = false;
        }
    }
}
