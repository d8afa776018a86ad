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
        if (CanDrive(m_Camera, m_FovControl, CRecvMsg2Web.PanelType.Move))
        {
            transform.Translate(new Vector3(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"), 0) * moveSpeed, Space.Self);
        }
    }

    public void DoFinish()
    {

    }
    #endregion

    /// <summary>
    /// The left button is held, the lesson is in the given camera mode (move here, rotate for
    /// WatchTagetMove), the double-click zoom is not running and the pointer is inside the camera's
    /// view.
    /// </summary>
    internal static bool CanDrive(Camera camera, FovControl fovControl, int mode)
    {
        if (!Input.GetMouseButton(0))
        {
            return false;
        }
        if (CKnowledgeManager.instance == null || CKnowledgeManager.instance.ckCameraActionType != mode)
        {
            return false;
        }
        if (fovControl != null && fovControl.Busy)
        {
            return false;
        }
        if (camera != null)
        {
            Vector3 viewport = camera.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            if (viewport.x < 0 || viewport.x > 1 || viewport.y < 0 || viewport.y > 1)
            {
                return false;
            }
        }
        return true;
    }
}
