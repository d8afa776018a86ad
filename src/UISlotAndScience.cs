/*
 * Target slot that follows a point of the 3D scene on screen and receives dropped UIDropAndScience
 * pictures. GetAboutId sets the slot's ID, its world point and the camera taken from
 * CKnowledgeManager. Every Update projects that point through the camera onto the canvas. The slot
 * stays invisible and ignores the pointer until event 6003 carries its ID. OnDrop writes its ID
 * into the dropped item's targetId, which the item's OnEndDrag then compares.
 */
using GarroTro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISlotAndScience : MonoBehaviour, IDropHandler
{
    public int ID;//不同UISlot之间的ID（不可重复）
    private UIDropAndScience uIDropAndScience;
    private CanvasGroup slotImgCG;

    public Vector3 uiSpacePos;
    private RectTransform rectImg;
    public GameObject ui_gameCanvas;
    public Camera UI_Camera;
    private int ui_CameraId;


    void Start()
    {
        slotImgCG = GetComponent<CanvasGroup>();
        rectImg = GetComponent<RectTransform>();
        slotImgCG.alpha = 0f;
        slotImgCG.blocksRaycasts = false;
    	// Paired with the removal in OnDestroy.
    	Singleton<EventMgr>.GetInst().AddEventListener<int>(6003, HintImg);
    }

    void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(6003, HintImg);
    }

    public void GetAboutId(int id, Vector3 _uiSpacePos, int _cameraid)
    {
        ID = id;
        uiSpacePos = new Vector3(_uiSpacePos.x, _uiSpacePos.y, _uiSpacePos.z);
        ui_CameraId = _cameraid;
        UI_Camera = CKnowledgeManager.instance.GetKnowledgeTargrt(ui_CameraId).GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateNamePosition();
    }

    //拖动结束显示装配图
    public void OnDrop(PointerEventData eventData)
    {
        // The dragged object must carry a UIDropAndScience. The slot only receives drops while
        // blocksRaycasts is on, which happens after HintImg matched its ID.
        RectTransform startImg = eventData.pointerDrag.GetComponent<RectTransform>();
        uIDropAndScience = startImg.GetComponent<UIDropAndScience>();
        //当前拖拽的图标对应的目标Item物体的Id
        uIDropAndScience.targetId = ID;
        //当图标重合 则关闭碰撞和Img显示
        if (uIDropAndScience.imageId == ID)
        {
            slotImgCG.alpha = 0f;
            slotImgCG.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// UI显示指定的先关ID的图片
    /// </summary>
    void HintImg(int i)
    {
        if (i == ID)
        {
            slotImgCG.alpha = 1f;
            slotImgCG.blocksRaycasts = true;
        }
        else
        {
            slotImgCG.alpha = 0f;
            slotImgCG.blocksRaycasts = false;
        }
    }

    //把UI的空间坐标转换为屏幕坐标(UI与模型与UISlot同步移动的情况)
    private void UpdateNamePosition()
    {
        // Found by path only when not assigned in the inspector.
        if(ui_gameCanvas == null)
        {
           ui_gameCanvas =  GameObject.Find("GameManager/CKnowledgeManager/CKUIManager");
        }
        Vector2 uiSize = ui_gameCanvas.GetComponent<RectTransform>().sizeDelta;
        //World坐标转屏幕坐标
        Vector3 moveScreenPos = UI_Camera.WorldToScreenPoint(uiSpacePos);
        // Example: on a 3840×2160 screen with a 1920×1080 canvas, both scales are 2, so a point
        // projected to (1920, 1080) gets anchoredPosition (960, 540).
        float scalex = Screen.width / uiSize.x;
        float scaley = Screen.height / uiSize.y;
        this.transform.localPosition = moveScreenPos;
        //屏幕坐标是以左下角为中心,UGUI坐标以父节点的轴心为中心，所以需要转换
        rectImg.anchoredPosition = new Vector2(moveScreenPos.x / scalex, moveScreenPos.y / scaley);
    }
}
