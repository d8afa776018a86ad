/*
 * Treats a mouse press-and-release within 0.2 s as a click instead of a drag. On a click it casts
 * a ray from m_ModelCamera through the cursor. It then passes the name of the collider hit to
 * CKnowledgeManager.
 */
using UnityEngine;

/// <summary>
/// 检测点击关节模块
/// </summary>
public class GarnozoRayCast : MonoBehaviour
{
    private bool isCallback = false;
    private float m_fClickTime = 0;

    public Camera m_ModelCamera;
    public CameraControl m_CameraControl;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isCallback = true;
        }
        if (isCallback)
        {
            // Time is added from the frame of the press onwards, so it measures how long the
            // button has been held.
            m_fClickTime += Time.deltaTime;
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (m_fClickTime <= 0.2f)
            {
                //这里的判断和场景中的摄像机有关
                if (m_ModelCamera == null)
                {
                    return;
                }

                RaycastHit hit;
                if (Physics.Raycast(
                    (Ray)m_ModelCamera.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    string strMeshName = hit.collider.name;
                    // Only the collider's name is passed on, so model parts are told apart by
                    // their GameObject names.
                    CKnowledgeManager.instance.DetectionModelClick(strMeshName);
                }
            }
            m_fClickTime = 0;
            isCallback = false;
        }
    }
}
