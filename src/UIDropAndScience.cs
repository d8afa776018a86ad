/*
 * Draggable pictures in a scrolling list, each matched by id to a UISlotAndScience target. A press
 * freezes the 3D camera mode, and the first drag motion decides the gesture. A mostly horizontal
 * drag moves the picture onto the ScienceDrop root; a mostly vertical one passes the events to the
 * scroll view. On release the picture returns to the list content at index m_ImgSort. If the slot
 * it was dropped on set targetId equal to imageId, the picture shrinks, hides and fires its mapped
 * knowledge event. DropImageInfo carries the event, picture URL and object id that InitUIDrop
 * reads.
 */
using GarroTro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DropImageInfo
{
    //eventId是 对应的事件ID
    public string eventId;
    public string imgUrl;
    public string objectId;
    public int imgid;

    public DropImageInfo(string _eventId, string _imgUrl, string _objectId) {
        this.eventId = _eventId;
        this.imgUrl = _imgUrl;
        this.objectId = _objectId;
    }
    
}
public class UIDropAndScience : MonoBehaviour,IDragHandler,IBeginDragHandler, IEndDragHandler,IPointerDownHandler,IPointerUpHandler,IOcInterface
{
    /// <summary>
    /// UISlotAndScience.OnDrop writes this value; Unity runs the drop handler before OnEndDrag. It
    /// is reset to −1 after a match.
    /// </summary>
    [HideInInspector]
    public int targetId = -1;//在界面上的位置查找 根据targetId可以触发相关的事件


    public int imageId;
    /// <summary>
    /// Sibling index the item goes back to in the list content after every item drag.
    /// </summary>
    public int m_ImgSort;//当前图片的key值
    private string imgUrl;

    
    private UnityEngine.UI.Image imgSprite;
    private RectTransform rectTrans;
    private CanvasGroup canGrop;
    private Camera cameraUI;
    private ContentSizeFitter contentSizeFitter;
    private Vector3 pos;
    private int cameraType;
    private bool _isDragItem;
    private Transform _parent;
    private ScrollRect _scrollRect;
    private Transform m_Content;
    private GameObject m_BackGround;


    void Start()
    {
        // CKUICamera and ScienceDrop are found by name, so both must exist when Start runs. Child
        // 0 is the background and child 1 the picture.
        cameraUI = GameObject.Find("CKUICamera").GetComponent<Camera>();
        imgSprite = transform.GetChild(1).GetComponent<Image>();
        //获取背景图片
        m_BackGround = transform.GetChild(0).gameObject;

        rectTrans = GetComponent<RectTransform>();
        canGrop = GetComponent<CanvasGroup>();
        contentSizeFitter = GetComponentInParent<ContentSizeFitter>();
        pos = rectTrans.localPosition;

        //药品列表
        _parent = GameObject.Find("ScienceDrop").transform;
        _scrollRect = _parent.transform.Find("Scroll View").GetComponent<ScrollRect>();
        // The first child of the scroll view's first child; dragged items are put back here.
        m_Content = _scrollRect.transform.GetChild(0).GetChild(0).transform;

        _scrollRect.verticalNormalizedPosition = 1f;

    }

    IEnumerator OnUpdateScroll(float a)
    {
        // Deferred to the end of the frame. A value of 1 scrolls to the top of the list.
        yield return new WaitForEndOfFrame();

        if (_scrollRect != null)
        {
            _scrollRect.verticalNormalizedPosition = a;
        }
    }

    /// <summary>
    /// 初始化UI图片
    /// </summary>
    /// <param name="dropImageInfo">图片信息</param>
    public void InitUIDrop(DropImageInfo dropImageInfo)
    {
        // objectId must parse as an int or int.Parse throws. An empty imgUrl leaves the current
        // sprite unchanged.
        imageId = int.Parse(dropImageInfo.objectId);
        imgUrl = dropImageInfo.imgUrl;
        // The picture can arrive before Start runs (the lesson UI is hidden while it loads).
        imgSprite = transform.GetChild(1).GetComponent<Image>();
        if (imgUrl == "")
        {
            return;
        }
        // The returned sprite is assigned whatever isSuccess reports.
        Singleton<NetworkMgr>.GetInst().GetSprite(imgUrl, (isSuccess, msg, sprite) =>
        { imgSprite.sprite = sprite; });
    }
    /// <summary>
    /// 按下
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Saves the camera action mode and sets it to 0 so the 3D camera stays still while this
        // item is handled; OnPointerUp and OnEndDrag restore it.
        cameraType = CKnowledgeManager.instance.ckCameraActionType;
        CKnowledgeManager.instance.ckCameraActionType = 0;

    }
    /// <summary>
    /// 抬起
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        CKnowledgeManager.instance.ckCameraActionType = cameraType;
    }
    /// <summary>
    /// 开始拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 v2 = Vector2.zero;
        // Direction comes from raw input at drag start: the mouse axes when there are no touches,
        // otherwise the first touch's delta. A tie, such as both values 0, counts as scrolling.
        if (Input.touchCount == 0)
        {
            float x = Input.GetAxis("Mouse X");
            float y = Input.GetAxis("Mouse Y");
            v2 = new Vector2(x, y);
        }
        else
        {
            v2 = Input.GetTouch(0).deltaPosition;
        }

        if (Mathf.Abs(v2.x) > Mathf.Abs(v2.y))
        {
            // Event 6003 with imageId shows the slot whose ID matches it (see HintImg). Blocking
            // raycasts lets the drop reach the slot underneath. Moving the item to ScienceDrop as
            // the last sibling draws it above the list.
            _isDragItem = true;
            //更新UI
            Singleton<EventMgr>.GetInst().EventTrigger<int>(6003, imageId);
            //拖动的时候，设置射线碰撞关闭
            canGrop.blocksRaycasts = false;
            transform.SetParent(_parent);
            transform.SetAsLastSibling();
        }
        else
        {
            _isDragItem = false;
            //// Scroll view拖动方法
            if (_scrollRect != null)
            {
                // This item takes the drag events itself, so it passes them to the ScrollRect by
                // hand to keep the list scrollable.
                _scrollRect.OnBeginDrag(eventData);
            }
        }

    }
    /// <summary>
    /// 拖动中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        // Set back to 0 on every drag frame.
        CKnowledgeManager.instance.ckCameraActionType = 0;

        if (_isDragItem)
        {
            //拖动的时候，Img设置为false
            gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
            //关闭背景
            m_BackGround.SetActive(false);
            Vector3 v3;
            // Places the item at the pointer's world point on its own plane, using CKUICamera. The
            // list's ContentSizeFitter is disabled during the drag.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTrans, eventData.position, cameraUI, out v3);
            rectTrans.position = v3;
            contentSizeFitter.enabled = false;
        }
        else
        {
            // Scroll
            if (_scrollRect != null)
            {
                _scrollRect.OnDrag(eventData);
            }
        }
    }
    /// <summary>
    /// 拖动完成
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        CKnowledgeManager.instance.ckCameraActionType = cameraType;
        
        if (!_isDragItem)
        {
            // Scroll
            if (_scrollRect != null)
            {
                _scrollRect.OnEndDrag(eventData);
            }
            return;
        }
        //拖动结束后，Img设置为true
        gameObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
        //显示背景
        m_BackGround.SetActive(true);

        CKnowledgeManager.instance.ckCameraActionType = cameraType;
        //获取事件ID
        int imgEventId = -1;
        //重新显示contentSizeFitter
        contentSizeFitter.enabled = true;
        canGrop.blocksRaycasts = true;
        rectTrans.SetParent(m_Content);
        // Returns the item to its original slot order in the list, matched or not.
        rectTrans.SetSiblingIndex(m_ImgSort);
        //当前拖动物体与目标物体是否匹配
        if (imageId == targetId)
        {
            // On a match, the event id is looked up in dropImageEventID using targetId as a string
            // key and parsed to an int. CKEventManager is notified, then the item hides.
            rectTrans.localScale = Vector3.zero;
            imgEventId = int.Parse(ScienceKnowledgeManager.instance.dropImageEventID[targetId.ToString()]);
            CKEventManager.instance.NotifyKListener(imgEventId);
            targetId = -1;
            this.gameObject.SetActive(false);
        }
        //拖动完成更新UI
        else
        {
            // Event 6003 with −1 hides every slot except one whose ID is −1.
            Singleton<EventMgr>.GetInst().EventTrigger<int>(6003, -1);
            Debug.Log(rectTrans.localPosition);
        }
    }

    //是否显示子，不显示父
    public void OcResponse(bool vlaue)
    {
        // Each time the item is shown, the list scrolls back to the top at the end of the frame.
        gameObject.SetActive(vlaue);
        if (vlaue)
        {
            StartCoroutine(OnUpdateScroll(1f));
        }
    }
}
