using UnityEngine;

/// <summary>
/// Pans the lesson camera: a left-button drag in move mode slides the camera in its own view
/// plane, so the scene follows the pointer.
/// </summary>
public class TranslationDrag : MonoBehaviour, ICcModel
{
    public int updataOrder = 0;
    [SerializeField]
    private float moveSpeed = 0.05f;                    //每单位鼠标位移的平移距离

    private Camera m_Camera;
    private FovControl m_FovControl;

    void Awake()
    {
        m_Camera = GetComponent<Camera>();
        m_FovControl = GetComponent<FovControl>();
    }

    #region inheritFace
    public int UpdataOrder()
    {
        return updataOrder;
    }

    public void DoReset()
    {

    }

    public void DoUpdata()
    {
        if (CanMove())
        {
            transform.Translate(new Vector3(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"), 0) * moveSpeed, Space.Self);
        }
    }

    public void DoFinish()
    {

    }
    #endregion

    /// <summary>
    /// The left button is held, the lesson is in move mode, the double-click zoom is not running
    /// and the pointer is inside this camera's view.
    /// </summary>
    private bool CanMove()
    {
        if (!Input.GetMouseButton(0))
        {
            return false;
        }
        if (CKnowledgeManager.instance == null || CKnowledgeManager.instance.ckCameraActionType != CRecvMsg2Web.PanelType.Move)
        {
            return false;
        }
        if (m_FovControl != null && m_FovControl.Busy)
        {
            return false;
        }
        if (m_Camera != null)
        {
            Vector3 viewport = m_Camera.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            if (viewport.x < 0 || viewport.x > 1 || viewport.y < 0 || viewport.y > 1)
            {
                return false;
            }
        }
        return true;
    }
}
