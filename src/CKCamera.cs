using UnityEngine;

public class CKCamera : MonoBehaviour,IOcInterface
{
    public CKCameraInfo m_KCameraInfo;
    public CameraControl m_CameraControl;
    public Camera m_Camera;
    private GameObject m_Center;
    bool isUI = false;

    // Update is called once per frame
    public Vector3 followBia_=Vector3.zero;
    void Update()
    {

        if (m_CameraControl!=null)
        {

        }
    }

    public void InitCamera(CKCameraInfo info,GameObject center)
    {
        m_KCameraInfo = info;
        m_Camera.gameObject.transform.localPosition = m_KCameraInfo.m_DefaultPosition;
        m_Camera.gameObject.transform.localRotation = Quaternion.Euler(m_KCameraInfo.m_DefaultRotation);
        m_Camera.gameObject.transform.localScale = m_KCameraInfo.m_DefaultScale;
        Rect rect = new Rect();
        rect.x = info.m_CameraRectX;
        rect.y = info.m_CameraRectY;
        rect.width = info.m_CameraRectW;
        rect.height = info.m_CameraRectH;
        m_Camera.rect = rect;
        if (m_CameraControl!=null)
        {
            m_CameraControl.SetWatchTagetObject(center,Vector3.zero);
            m_CameraControl.ResetControl();

        }
        m_Center = center;
    }

    public void InitCameraForSports(CKCameraInfo info, GameObject center,GameObject parent)
    {
        m_KCameraInfo = info;
        m_Camera.gameObject.transform.localPosition = m_KCameraInfo.m_DefaultPosition;
        m_Camera.gameObject.transform.localRotation = Quaternion.Euler(m_KCameraInfo.m_DefaultRotation);
        m_Camera.gameObject.transform.localScale = m_KCameraInfo.m_DefaultScale;
        Rect rect = new Rect();
        rect.x = info.m_CameraRectX;
        rect.y = info.m_CameraRectY;
        rect.width = info.m_CameraRectW;
        rect.height = info.m_CameraRectH;
        m_Camera.rect = rect;

        var followComp = m_Camera.gameObject.GetComponent<WatchTagetMove>();
        if (followComp != null)
        {
            followComp.IsLockY = info.m_IsLockYAxis;
            if (info.m_customDistance != 0)
            {
                followComp.CustomDistance = info.m_customDistance;
            }
        }


        GameObject target = null;
        if (info.otherConf != null)
        {
            var bone_name = VExtend.JGetString(info.otherConf, "target");
            if (!string.IsNullOrEmpty(bone_name))
            {
                var parent2 = CKnowledgeManager.instance.transform.Find(bone_name);
                if (parent2!=null)
                {
                    target = parent2.gameObject;
                }
            }
        }

        if(target==null)
        {
            target = GameObject.Find("boy_Bip001");
            if (target==null)
            {
                target = GameObject.Find("T0001_M0005_Bip001");
            }
            
            Vector3 bia = Vector3.zero;
            if (target == null)
            {
                target = GameObject.Find("Bip001");
                if (target!=null)
                {
                    GameObject mode = target;
                    target = target.transform.parent.gameObject;
                    if (target!=null)
                    {
                        bia = mode.transform.position - target.transform.position;
                        followBia_ = bia;
                    }

                }
            }
            if (target==null&& target==null)
            {
             
                target = GetTransform(CKnowledgeManager.instance.m_KnowledgeModelManager.transform, "root").gameObject;


            }
        }



            if (m_CameraControl != null)
        {
            if (target == null)
            {
                m_CameraControl.SetWatchTagetObject(center, followBia_);
            }

            else
            {
                m_CameraControl.SetWatchTagetObject(target, followBia_);
            }
            m_CameraControl.ResetControl();
        }
        m_Camera.gameObject.transform.localPosition = m_KCameraInfo.m_DefaultPosition;
        m_Camera.gameObject.transform.localRotation = Quaternion.Euler(m_KCameraInfo.m_DefaultRotation);
    }

    /**
 * 根据名称查找对应的子物体变换组件
 *
 * @param check 需要查找的物体的变换组件
 * @param name 需要查找的物体的名称
 * @return 最终查找到的子物体，得到的可能是空值
 */
    private Transform GetTransform(Transform check, string name)
    {
        Transform result = null;
        //得到传入的物体下的所有子物体.
        Transform[] transforms = check.GetComponentsInChildren<Transform>();
        foreach (Transform transform in transforms)
        {
            if (transform.name == name)
            {
                Debug.Log("得到最终子物体的名字是：" + transform.name);
                result = transform;
                return transform;
            }
        }

        return result;
    }

    public void SetCenterPos(Vector3 v3)
    {
        m_Camera.gameObject.transform.localPosition = m_KCameraInfo.m_DefaultPosition;
        m_Camera.gameObject.transform.localRotation = Quaternion.Euler(m_KCameraInfo.m_DefaultRotation);
        m_Camera.gameObject.transform.localScale = m_KCameraInfo.m_DefaultScale;
        Rect rect = new Rect();
        rect.x = m_KCameraInfo.m_CameraRectX;
        rect.y = m_KCameraInfo.m_CameraRectY;
        rect.width = m_KCameraInfo.m_CameraRectW;
        rect.height = m_KCameraInfo.m_CameraRectH;
        m_Camera.rect = rect;

        if (m_Center!=null)
        {
            m_Center.transform.localPosition = v3;
        }

        m_CameraControl.SetWatchTagetObject(m_Center,Vector3.zero);
        m_CameraControl.ResetControl();
        m_Camera.gameObject.transform.localPosition = m_KCameraInfo.m_DefaultPosition;
        m_Camera.gameObject.transform.localRotation = Quaternion.Euler(m_KCameraInfo.m_DefaultRotation);
    }

    public void OcResponse(bool isOC)
    {
        gameObject.SetActive(isOC);

        if (isOC)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(FireEventType.UpdateCameraScale);
        }
    }
}
