/*
 * Drives the camera's ICcModel components in a fixed order each frame. Awake collects them from
 * this GameObject, sorts them by ascending UpdataOrder and resets them. LateUpdate then runs
 * DoUpdata on every enabled one before running DoFinish on any of them, so checks in DoFinish see
 * positions after all movement. SetWatchTagetObject forwards a watch target to the components that
 * implement IWatchTaget.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
  
    List<ICcModel> ccModelList = new List<ICcModel>();

    bool mouseDownInside = false;      //点击位置是在视图范围内的

    //最近按下点
    [HideInInspector]
    public Vector3 mousePositionOld = new Vector3();

    private void Awake()
    {            
        GetComponents(ccModelList);
        // With the default orders, FovControl (0) runs before SphericalCollisionControl (10).
        SortingList(ccModelList);
        ResetControl();
    }

    private void LateUpdate()
    {               
        //先更新（重力之类的需要先更新）
        foreach(var refItem in ccModelList)
        {
            if (refItem != null && (refItem as MonoBehaviour).enabled)
                refItem.DoUpdata();
        }
        //再Finish（碰撞体之类的需要）
        foreach (var refItem in ccModelList)
        {
            if (refItem != null && (refItem as MonoBehaviour).enabled)
                refItem.DoFinish();
        }
    }

    #region functionAndEvent
    /// <summary>
    /// 设置观察点
    /// </summary>
    /// <param name="go"></param>
    /// <param name="targetBia"></param>
    public void SetWatchTagetObject(GameObject go, Vector3 targetBia)
    {
        // An empty list, such as before Awake has run, is answered from a fresh, unsorted
        // GetComponents lookup.
        if (ccModelList.Count == 0)
        {
            List<ICcModel> ccList = new List<ICcModel>();
            GetComponents(ccList);
            foreach (var refItem in ccList)
            {
                if (refItem != null)
                {
                    if (refItem is IWatchTaget)
                    {
                        (refItem as IWatchTaget).SetWatchTagetObject(targetBia, go);
                    }
                }
            }
        }
        else
        {
            foreach (var refItem in ccModelList)
            {
                if (refItem != null)
                {
                    if (refItem is IWatchTaget)
                    {
                        (refItem as IWatchTaget).SetWatchTagetObject(targetBia, go);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 重置控制器
    /// <para>路径打靶时使用过</para>
    /// </summary>
    public void ResetControl()
    {
        foreach (var refItem in ccModelList)
        {
            if (refItem != null)
                refItem.DoReset();
        }
    }
    /// <summary>
    /// 排序ICcModel列表.
    /// <para>排序order越小越靠前</para>
    /// </summary>
    /// <param name="ccList"></param>
    /// <returns></returns>
    bool SortingList(List<ICcModel> ccList)
    {
        // Refills the list from this GameObject, so whatever the caller passed in is replaced
        // before sorting.
        GetComponents(ccList);
        ICcModel temp;
        bool exitFlag = false;
        // This is a bubble sort in which a pass with no swaps ends the sort, and equal orders keep
        // component order. It returns true only when the last pass swapped nothing. With zero or
        // one component no pass runs, so it returns false.
        for (int i = 0; i < (ccList.Count - 1); i++)
        {
            exitFlag = true;
            for (int j = 0; j < (ccList.Count - i - 1); j++)
            {
                if (ccList[j].UpdataOrder() > ccList[j + 1].UpdataOrder())
                {
                    temp = ccList[j];
                    ccList[j] = ccList[j + 1];
                    ccList[j + 1] = temp;
                    exitFlag = false;
                }
            }
            if (exitFlag)
                break;
        }
        return exitFlag;
    }
    #endregion
}
