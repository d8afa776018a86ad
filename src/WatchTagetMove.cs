using UnityEngine;

/// <summary>
/// Orbits the lesson camera around the watched object: a left-button drag in rotate mode turns
/// the camera around it (sideways around the vertical axis, up and down within a pitch range),
/// and the camera follows the object when it moves. The camera keeps its own framing; only its
/// place around the object changes.
/// </summary>
public class WatchTagetMove : MonoBehaviour, ICcModel, IWatchTaget
{
    public int updataOrder = 0;
    [SerializeField]
    private float rotateSpeed = 5f;                     //每单位鼠标位移的旋转角度
    [SerializeField]
    private float rangePitchMin = -80f;                 //仰角区间
    [SerializeField]
    private float rangePitchMax = 80f;                  //仰角区间

    /// <summary>
    /// Keeps the camera's height: no up-and-down orbit, and the object's vertical movement is not
    /// followed.
    /// </summary>
    public bool IsLockY = false;

    /// <summary>
    /// Distance from the watched point that the camera is set to on its first update after a
    /// reset; 0 keeps the distance it has.
    /// </summary>
    public float CustomDistance = 0f;

    private GameObject m_Target;
    private Vector3 m_TargetBias = Vector3.zero;
    private Vector3 m_LastWatchPoint;
    private bool m_ApplyDistance;
    private Camera m_Camera;
    private FovControl m_FovControl;

    void Awake()
    {
        m_Camera = GetComponent<Camera>();
        m_FovControl = GetComponent<FovControl>();
    }

    /// <summary>
    /// The point the camera turns around: the object's position plus the bias.
    /// </summary>
    private Vector3 WatchPoint
    {
        get { return m_Target.transform.position + m_TargetBias; }
    }

    public void SetWatchTagetObject(Vector3 targetBias, GameObject target)
    {
        m_Target = target;
        m_TargetBias = targetBias;
        if (m_Target != null)
        {
            m_LastWatchPoint = WatchPoint;
        }
    }

    #region inheritFace
    public int UpdataOrder()
    {
        return updataOrder;
    }

    public void DoReset()
    {
        if (m_Target != null)
        {
            m_LastWatchPoint = WatchPoint;
        }
        m_ApplyDistance = CustomDistance > 0;
    }

    public void DoUpdata()
    {
        if (m_Target == null)
        {
            return;
        }
        Vector3 watchPoint = WatchPoint;

        //跟随
        Vector3 move = watchPoint - m_LastWatchPoint;
        if (IsLockY)
        {
            move.y = 0;
        }
        transform.position += move;
        m_LastWatchPoint = watchPoint;

        if (m_ApplyDistance)
        {
            m_ApplyDistance = false;
            SetDistance(watchPoint, CustomDistance);
        }

        if (TranslationDrag.CanDrive(m_Camera, m_FovControl, CRecvMsg2Web.PanelType.Rotaion))
        {
            transform.RotateAround(watchPoint, Vector3.up, Input.GetAxis("Mouse X") * rotateSpeed);
            if (!IsLockY)
            {
                Vector3 dir = (transform.position - watchPoint).normalized;
                float pitch = Mathf.Asin(Mathf.Clamp(dir.y, -1f, 1f)) * Mathf.Rad2Deg;
                float target = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * rotateSpeed, rangePitchMin, rangePitchMax);
                transform.RotateAround(watchPoint, transform.right, target - pitch);
            }
        }
    }

    public void DoFinish()
    {

    }
    #endregion

    /// <summary>
    /// Moves the camera along its line to the watched point; a locked height keeps the camera's
    /// y and sets the distance across the ground.
    /// </summary>
    private void SetDistance(Vector3 watchPoint, float distance)
    {
        Vector3 offset = transform.position - watchPoint;
        if (IsLockY)
        {
            offset.y = 0;
            if (offset.sqrMagnitude > 0)
            {
                offset = offset.normalized * distance;
                transform.position = new Vector3(watchPoint.x + offset.x, transform.position.y, watchPoint.z + offset.z);
            }
        }
        else if (offset.sqrMagnitude > 0)
        {
            transform.position = watchPoint + offset.normalized * distance;
        }
    }
}
