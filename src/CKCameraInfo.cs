/*
 * Camera setup data on top of the 3D defaults: a centre point, four viewport rect values, a URL
 * and name pair, a Y-axis lock flag and free-form JSON settings.
 */
using UnityEngine;
using LitJson;
public class CKCameraInfo : CK3DBASE
{
    public Vector3 m_CenterPos = Vector3.one;

    public float m_CameraRectX = 0;
    public float m_CameraRectY = 0;
    public float m_CameraRectW = 0;
    public float m_CameraRectH = 0;


    public string m_CamerPostURL = string.Empty;
    public string m_CamerPostName = string.Empty;
    public bool m_IsLockYAxis = false;


    public float m_customDistance;
    public JsonData otherConf;
}
