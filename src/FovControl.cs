/*
 * Zooms a camera by changing its field of view, driven by CameraControl through ICcModel. Each
 * DoUpdata asks stepForward for an input step, which by default is Po: the scroll wheel, or a drag
 * after a double click. It adds the step into a pending offset and eases fieldOfView toward the
 * clamped target. CheckDoubleClick runs at the end of DoUpdata, so the drag-zoom state it sets
 * reaches Po on the next frame.
 */
using UnityEngine;
using System;


public class FovControl : MonoBehaviour, ICcModel
{
    [SerializeField]
    private float speedZoom = 35f;                     //FOV增量
    [SerializeField]
    public float rangeFovMin = 3f;                    //视角变化的区间
    [SerializeField]
    public float rangeFovMax = 70f;                   //视角变化的区间
    [SerializeField, Range(0, 10)]
    private float damper = 5f;                           //惯性系数
    /// <summary>
    /// Fills step and returns true when there is input this frame.
    /// </summary>
    public delegate Boolean FunStep(ref float step);    //代理函数
    public FunStep stepForward;                        //前进时调用的函数
    [HideInInspector]
    public Camera camera;
    public int updataOrder = 0;
    #region variable
    private float baseFov = 60f;                       //记录进入场景时的视角以用于恢复
    private float fovOffset;                           //FOV变化增量
    private float currentFov;                          //当前FOV
    private float targetFov;                           //目标FOV
    private float finalFov;
    #endregion
    #region other.
   
    WatchTagetMove rotCtrl_ = null;

    TranslationDrag moveCtrl_ = null;
    #endregion

    /// <summary>
    /// Assigns stepForward only when it is empty, so a handler set by a caller is kept.
    /// </summary>
    void CheckInit()
    {
        if (camera == null)
        {
            camera = gameObject.GetComponent<Camera>();
        }

        rotCtrl_ = gameObject.GetComponent<WatchTagetMove>();

        moveCtrl_ = gameObject.GetComponent<TranslationDrag>();

        if (stepForward == null)
        {
            stepForward = Po;
        }
    }

    void Awake()
    {
        CheckInit();
    }

    void Start()
    {

    }
   
    #region inheritFace
    public int UpdataOrder()
    {
        return updataOrder;
    }
    /// <summary>
    /// Takes the current field of view as the base; the offset computed from it is zero, which
    /// cancels any zoom still easing.
    /// </summary>
    public void DoReset()
    {
        if (camera != null)
        {
            baseFov = camera.fieldOfView;
            fovOffset = baseFov - camera.fieldOfView;
        }
    }
    public void DoUpdata()
    {
        //update
        float step = 0.0f;
        // A scroll of +0.1 gives a step of -0.1 and adds -3.5 degrees, so scrolling forward
        // narrows the view.
        if (stepForward(ref step))
        { fovOffset += step * speedZoom; }   
        if(fovOffset!=0)
        {
            //计算
            currentFov = camera.fieldOfView;
            // Example with damper 5 and a 0.02 s frame: FOV 60 and offset -7 give a target of 53.
            // Lerp moves 10% of the way, to 59.3, and -6.3 remains for later frames. Clamping the
            // target first discards any offset beyond the range.
            targetFov = fovOffset + currentFov;
            targetFov = Mathf.Clamp(targetFov, rangeFovMin, rangeFovMax);
            currentFov = Mathf.Lerp(currentFov, targetFov, damper * Time.deltaTime);
            fovOffset = targetFov - currentFov;
            //误差处理
            if (Math.Abs(fovOffset) < 0.1)
            {
                fovOffset = 0.0f;
                currentFov = targetFov;
            }
            //设置camera
            camera.fieldOfView = currentFov;
        }

        CheckDoubleClick();
    }
    bool isClickZoom_ = false;

    public bool Busy { get { return isClickZoom_; } }

    VTimer doubleClickTimer_ = new VTimer(0.5f, false);
    /// <summary>
    /// A second Fire1 press counts only while doubleClickTimer_ has not ended and within
    /// Screen.width/25 pixels of the first press. On a 1000-pixel-wide screen that is 40 pixels,
    /// compared squared as 1600. Drag-zoom then lasts until the button is released or the first
    /// touch ends.
    /// </summary>
    public void CheckDoubleClick()
    {
        if (!isClickZoom_)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                if (clickCnt_ == 0)
                {
                    clickCnt_++;
                    preClickPos_ = Input.mousePosition;
                    doubleClickTimer_.Reset();
                }
                else if (clickCnt_ == 1)
                {
                  
                    Debug.LogError("doubleClickTimer_.IsEnd - " + doubleClickTimer_.IsEnd);
                    Debug.LogError("(Input.mousePosition - preClickPos_).sqrMagnitude <  " + Mathf.Pow(Screen.width / 25f, 2) + " - " + (Input.mousePosition - preClickPos_).sqrMagnitude);
                    if (doubleClickTimer_.IsEnd == false)
                    {
                        float BaseLine = Screen.width / 25f;
                        BaseLine *= BaseLine;
                        if ((Input.mousePosition - preClickPos_).sqrMagnitude < BaseLine)
                        {
                            isClickZoom_ = true;
                            beginZoomPos_ = Input.mousePosition;
                            OnClickZoom(true);
                        }
                    }

                    clickCnt_ = 0;
                    doubleClickTimer_.Reset();
                }
            }
            // A pending single click is discarded once the timer ends; until then the timer is
            // advanced by the frame time.
            if (clickCnt_ == 1)
            {
                if (doubleClickTimer_.IsEnd)
                {
                    clickCnt_ = 0;
                    doubleClickTimer_.Reset();
                }
                else
                {
                    doubleClickTimer_.Check(Time.deltaTime);
                }
            }
        }

        if (isClickZoom_)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                isClickZoom_ = false;
                OnClickZoom(false);
            }

            if (Input.GetButtonUp("Fire1"))
            {
                isClickZoom_ = false;
                OnClickZoom(false);
            }
        }


    }
    void OnClickZoom(bool toggle)
    {

    }

    private Vector3 preClickPos_ = Vector3.zero;
    private Vector3 beginZoomPos_ = Vector3.zero;
    float clickCnt_ = 0;

    public void DoFinish()
    {

    }
    #endregion

    /// <summary>
    /// Forces the field of view to 60 and takes it as the new base, with no pending offset.
    /// </summary>
    public void DoResetAndFOV()
    {
        if (camera != null)
        {
            camera.fieldOfView = 60f;
            baseFov = camera.fieldOfView;
            fovOffset = baseFov - camera.fieldOfView;
        }
    }

    #region function and event

    //获取input步进
    bool Po(ref float step)
    {
        //当鼠标（点击点）在视图之外时不响应
        Vector3 mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        // Input is ignored unless the mouse lies inside the camera's viewport, 0 to 1 on both
        // axes.
        Vector3 mousePositionValueViewport = camera.ScreenToViewportPoint(mousePosition);
        bool inViewPort = false;
        if (!(mousePositionValueViewport.x > 1) && !(mousePositionValueViewport.x < 0) && !(mousePositionValueViewport.y > 1) && !(mousePositionValueViewport.y < 0))
        {
            inViewPort = true;
        }
        if (!inViewPort)
            return false;

        #region 获取控制变化量


        step = 0.0f;

        float mouseZ = 0;
        // During drag-zoom the step is the distance from the double-click point as a fraction of
        // screen width, signed by horizontal side. A 100-pixel drag right on a 1000-pixel screen
        // gives 0.1 × 0.2 = 0.02, so -0.7 degrees per frame while the drag is held.
        if (isClickZoom_)
        {
            int AdjustMode = 1;
            float BaseLine_ = AdjustMode == 0 ? Screen.height : Screen.width;
            float zoomDirSign_ = 0;
            if (AdjustMode == 0)
            {
                zoomDirSign_ = Input.mousePosition.y > beginZoomPos_.y ? 1 : -1;
            }
            else
            {
                zoomDirSign_ = Input.mousePosition.x > beginZoomPos_.x ? 1 : -1;
            }

            mouseZ = Vector3.Distance(Input.mousePosition, beginZoomPos_) / BaseLine_;

            mouseZ *= zoomDirSign_;
            mouseZ *= 0.2f;


        }
        else
        {
            mouseZ = Input.GetAxis("Mouse ScrollWheel");
        }

        if (mouseZ != 0)
        {
            //MouseWheel Scroll
            step = -mouseZ;
            return true;
        }
        else
        {
            return false;
        }
        #endregion





    }
    #endregion

}
