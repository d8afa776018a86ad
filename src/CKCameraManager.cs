using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CKCameraManager : MonoBehaviour
{
    public CKCameraInfo m_CKCameraInfo;
    private string PostURL = "http://resources.example/post/camerapost.unity3d";
    List<GameObject> m_CameraTargets = new List<GameObject>();//用于记录生成的相机

    private void Awake()
    {
        PostURL = "http://resources.example/post/camerapost.unity3d";

    }
    public void InitCKCamera(CKCameraInfo info, System.Action<GameObject> action, bool isSport = false)
    {
        m_CKCameraInfo = info;
        if (m_CKCameraInfo.path.Length > 0)
        {
            GameObject prefabTemp = (GameObject)Resources.Load(info.path, typeof(GameObject));
            GameObject go = UIHelper.AddChild(prefabTemp, this.gameObject);
            GameObject temp = new GameObject();
            temp.transform.SetParent(transform);
            temp.name = "center";
            temp.transform.localPosition = info.m_CenterPos;
            if (!isSport)
            {
                go.GetComponent<CKCamera>().InitCamera(info, temp);
            }
            else
            {
                go.GetComponent<CKCamera>().InitCameraForSports(info, temp, null);
            }
            go.SetActive(false);
            m_CameraTargets.Add(go);
            m_CameraTargets.Add(temp);
            if (action != null)
            {
                action(go);
            }

        }
    }

    public void ClearCamera()
    {
        for (int i = m_CameraTargets.Count-1; i >=0; i--)
        {
            Destroy(m_CameraTargets[i]);
        }
        m_CameraTargets.Clear();
    }
    /// <summary>
    /// 设置一级相机是否激活
    /// </summary>
    /// <param name="isActive"></param>
    public void SetCameraActive(bool isActive)
    {
        for (int i = m_CameraTargets.Count-1; i >=0; i--)
        {
            m_CameraTargets[i].SetActive(isActive);
        }
    }



    /// <summary>
    /// 专门为运动做个InitCKCamera//批一个专门运动的方法
    /// </summary>
    /// <param name="info"></param>
    /// <param name="action"></param>
    public void InitCKCameraForSports(CKCameraInfo info, GameObject parent, System.Action<GameObject> action)
    {
        m_CKCameraInfo = info;
        if (m_CKCameraInfo.path.Length > 0)
        {
            GameObject prefabTemp = (GameObject)Resources.Load(info.path, typeof(GameObject));
            GameObject go = UIHelper.AddChild(prefabTemp, this.gameObject);
            GameObject temp = new GameObject();//用于记录中心点位置
            temp.transform.SetParent(transform);
            temp.name = "center";
            temp.transform.localPosition = info.m_CenterPos;//将中心点的位置传入初始化的方法中
            go.GetComponent<CKCamera>().InitCameraForSports(info, temp, parent);
            foreach (var l in go.GetComponentsInChildren<Light>())//关闭相机中带的灯光
            {
                l.gameObject.SetActive(false);

            }
            if (go.GetComponent<Camera>() != null)
            {
                go.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
            }
            go.SetActive(false);
            m_CameraTargets.Add(go);
            m_CameraTargets.Add(temp);
            if (action != null)
            {
                action(go);
            }

        }
    }
    /// <summary>
    /// 专门为力学模块创建相机
    /// </summary>
    /// <param name="info"></param>
    /// <param name="action"></param>
    public void InitCKCameraForPhysics(CKCameraInfo info, System.Action<GameObject> action)
    {
        m_CKCameraInfo = info;
        if (m_CKCameraInfo.path.Length > 0)
        {
            GameObject prefabTemp = (GameObject)Resources.Load(info.path, typeof(GameObject));
            GameObject go = UIHelper.AddChild(prefabTemp, this.gameObject);
            GameObject temp = new GameObject();//用于记录中心点位置
            temp.transform.SetParent(transform);
            temp.name = "center";
            temp.transform.localPosition = info.m_CenterPos;//将中心点的位置传入初始化的方法中
            go.GetComponent<CKCamera>().InitCamera(info, temp);
            foreach (var l in go.GetComponentsInChildren<Light>())//关闭相机中带的灯光
            {
                l.gameObject.SetActive(false);

            }
            if (go.GetComponent<Camera>() != null)
            {
                go.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
            }

            m_CameraTargets.Add(go);
            m_CameraTargets.Add(temp);
            if (action != null)
            {
                action(go);
            }
        }
    }

    public void SetCameraLookCenterPos(Vector3 v3)
    {
        for (int i = 0; i < m_CameraTargets.Count; i++)
        {
            if (m_CameraTargets[i].activeSelf && m_CameraTargets[i].GetComponent<CKCamera>() != null)
            {
                m_CameraTargets[i].GetComponent<CKCamera>().SetCenterPos(v3);
            }
        }
    }
}
