/*
 * Drags scene objects with the mouse. Each frame, a ray from the camera through the cursor
 * collects every hit on the Default layer. On a left press, the checked hits get RayEvent, and the
 * first hit with an ITargetMove becomes the target, which is started and highlighted. On release,
 * that target is unhighlighted and ended. While the button is held, the target follows the point
 * where the ray meets a collider named Cube, and a pending UI-creation callback fires once the
 * cursor is off the UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class CKRayMoveTarget : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance whose Start runs; later instances leave it unchanged.
    /// </summary>
    public static CKRayMoveTarget instance;
    /// <summary>
    /// True from a left press until its release; this flag gates the drag branch in Update.
    /// </summary>
    bool ismove = false;
    bool isfirstPoint = false;

    /// <summary>
    /// Cleared on every press and every release, so it only refers to an object during a single
    /// drag.
    /// </summary>
    public ITargetMove target = null;
    Vector3 PrePos = Vector3.zero;
    Vector3 pos = Vector3.zero;
    Vector3 targetPos = Vector3.zero;
    GameObject plane;
    public Camera targetCamera;
    public CanvasScaler targetCanvasScaler;
    public RectTransform m_TestImage;
    public Text m_TestText;
    public Action m_UICreatCallback;

    // Use this for initialization
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Falls back to a Camera on the same object, because Update needs a camera to build its
        // ray.
        if (!targetCamera)
        {
            targetCamera = gameObject.GetComponent<Camera>();
        }
        if (!targetCanvasScaler)
        {
            targetCanvasScaler = CKnowledgeManager.instance.m_CKUICanvasScaler;
        }
    }

    // Update is called once per frame
    void Update()
    {
       Ray ray = targetCamera.ScreenPointToRay(Input.mousePosition);
       Debug.DrawRay(ray.origin, ray.direction, Color.red);
       // A single cast serves the press, release and drag handling. RaycastAll does not sort its
       // hits by distance, so which ITargetMove is picked depends on the order the hits are
       // returned in.
       RaycastHit[] hitInfos = Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"));
       if (Input.GetMouseButtonDown(0))//按下鼠标左键
       {
             ismove = true;
            target = null;
            if (hitInfos.Length != 0)//射线碰撞
            {
                for (int i = 0; i < hitInfos.Length; i++)
                {
                    // The loop stops at the first movable target, so hits after it get no RayEvent
                    // call.
                    if (hitInfos[i].collider.gameObject.GetComponent<RayEventObject>() != null)//检测是否含有读取物体信息的脚本
                    {
                        hitInfos[i].collider.gameObject.GetComponent<RayEventObject>().RayEvent();
                    }

                    if (hitInfos[i].collider.gameObject.GetComponent<ITargetMove>() != null)
                    {
                        target = hitInfos[i].collider.gameObject.GetComponent<ITargetMove>();
                        target.StartMove();
                        target.InitTarget();
                        if (target.Target().GetComponent<HighlightingSystem.Highlighter>() != null)
                        {
                            target.Target().GetComponent<HighlightingSystem.Highlighter>().enabled = true;
                        }
                        if (m_TestImage != null)//测试
                        {
                            m_TestImage.gameObject.SetActive(true);
                        }
                        if (m_TestText != null)
                        {
                            m_TestText.text = target.GetName();
                        }
                        break;
                    }
                }

            }
        }
        if (Input.GetMouseButtonUp(0))//抬起鼠标左键
       {
            ismove = false;
            if (target != null)
            {
                Debug.Log("GetMouseButtonUp:" + target.Target().name);
                if (target.Target().GetComponent<HighlightingSystem.Highlighter>() != null)
                {
                    target.Target().GetComponent<HighlightingSystem.Highlighter>().enabled = false;
                }
                if (m_TestImage != null)//测试
                {
                    m_TestImage.gameObject.SetActive(false);
                }
                target.EndMove();
            }
            isfirstPoint = true;
            target = null;
        }
        // ismove is also set by a press that hits nothing, so the callback below can fire with no
        // target.
        if (ismove == true)
       {
            // The callback is cleared after it runs, so each registration fires at most once.
            if (m_UICreatCallback != null && !IsCursorOnUI())//有创建面板的动作注册且鼠标没有点击UI
            {
                m_UICreatCallback();
                m_UICreatCallback = null;
            }
            if (hitInfos.Length != 0)
            {
                for (int i = 0; i < hitInfos.Length; i++)
                {
                    string hitName = hitInfos[i].collider.name;
                    // Only hits on a collider named Cube move the target. If several such hits
                    // come back, the last one in the array sets the final position.
                    if (hitName == "Cube")//与桌面碰撞，物体停留在桌面上(Plane f封闭空间有问题，换cube)
                    {
                        if (target !=null)
                        {
                            pos = hitInfos[i].point;
                            target.Target().transform.position = pos;
                            if (m_TestImage != null)
                            {
                                // The screen point is in pixels, and its x and y are used directly
                                // as the image's anchored position.
                                Vector3 uipos = targetCamera.WorldToScreenPoint(pos);
                                if (m_TestImage != null)
                                    m_TestImage.anchoredPosition = new Vector2(uipos.x, uipos.y);
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// 检测鼠标是否位于UI层上
    /// </summary>
    /// <param name="inputID">传入鼠标按键JoyStickUI.instance.mouseIDInt（普通为-1）</param>
    public static bool IsCursorOnUI(int inputID = -1)
    {
        // With the default of -1, the check is made for the mouse pointer.
        return EventSystem.current.IsPointerOverGameObject(inputID);
    }
}
