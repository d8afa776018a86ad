/*
 * Keeps the camera from sinking into the ground. DoFinish records the camera position on each
 * frame that nothing lies within 0.01 units below it. After two such frames, DoUpdata pins the
 * height to that recorded y whenever the camera is just above the LayerName layer or inside a
 * listed BoxCollider. A hit in DoFinish resets the count, and so does DoReset.
 */
using System.Collections.Generic;
using UnityEngine;

public class SphericalCollisionControl : MonoBehaviour, ICcModel
{
    /// <summary>
    /// Runs after components with a lower order, such as FovControl with its default of 0.
    /// </summary>
    public int updataOrder = 10;
    public string LayerName = "Ground";
    public List<BoxCollider> colliderList = new List<BoxCollider>();
    private int checkFinal;
    private const int checkFinalMax = 2;

    private Vector3 finalCamPos;
    private Quaternion finalCamRotation;

    void Start()
    {

    }

    #region inheritFace
    public int UpdataOrder()
    {
        return updataOrder;
    }
    public void DoUpdata()
    {
        RaycastHit hit;
        bool check = false;
        int layerMask = LayerMask.GetMask(new string[]{LayerName});
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 0.01f, layerMask))
        {
            check = true;
        }
        foreach (var item in colliderList)
        {
            if (item.bounds.Contains(transform.position))
            {
                check = true;
            }
        }

        if (check && checkFinal >= checkFinalMax)
        {
            transform.position = new Vector3(transform.position.x, finalCamPos.y, transform.position.z);
        }

        //以上这种处理能减少碰撞处理把相机弹上去的问题，但是如果把物体移动到物体下方，相机同时抬起非常流畅，但是物体会有不排除的情况
    }
    public void DoReset()
    {
        checkFinal = 0;
    }
    public void DoFinish()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 0.01f))
        {
            //心有碰撞丢弃掉
            checkFinal = 0;
            return;
        }

        finalCamPos = transform.position;
        finalCamRotation = transform.rotation;
        if (checkFinal < checkFinalMax)
            checkFinal++;
    }
    #endregion
}
