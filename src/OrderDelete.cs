/*
 * Handles the end of a drag on an order row by comparing the x values of downPoint and upPoint. A
 * leftward swipe of 10 or more slides DeleteButton left, and a rightward one slides it back. A
 * move within 10 either way counts as a tap that opens the order detail panel. moveBool records
 * which side the button is on, and start keeps another drag end from starting a run while one is
 * in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class OrderDelete : MonoBehaviour
{
    private Vector3 downPoint;
    private Vector3 upPoint;
    public GameObject DeleteButton;

    OrderInfo orderInfo;
    public virtual void OnEndDrag(BaseEventData eventData)
    {
        Debug.LogError("测试移动删除");
        StartCoroutine(ChoseEventtirgger());
    }
    private bool moveBool = true;
    private bool start = true;

    /// <summary>
    /// start is cleared on entry and set back at the end of each branch, so a drag end that arrives
    /// during a slide does nothing.
    /// </summary>
    private IEnumerator ChoseEventtirgger()
    {
        Debug.LogError("测试移动删除");
        if (start)
        {
            start = false;
            yield return new WaitForFixedUpdate();
            // Example: a down x of 500 and an up x of 480 give 20, which is 10 or more, so the
            // left slide runs when moveBool is true.
            if (downPoint.x - upPoint.x >= 10 && moveBool)
            {            
                do
                {
                    yield return new WaitForFixedUpdate();
                    DeleteButton.transform.Translate(Vector3.left * 5 * Time.deltaTime);
                } while (DeleteButton.transform.localPosition.x >360||!moveBool);
                moveBool = !moveBool;
                start = true;
            }
            else if (downPoint.x - upPoint.x <= -10 && !moveBool)
            {
                do
                {
                    yield return new WaitForFixedUpdate();
                    DeleteButton.transform.Translate(Vector3.right * 5 * Time.deltaTime);
                } while (DeleteButton.transform.localPosition.x <900||moveBool);
                moveBool = !moveBool;
                start = true;
            }
            else if(downPoint.x - upPoint.x <= 10 && downPoint.x - upPoint.x >= -10)
            {
                // The order is stored on CUserInfoManager before the push because
                // OrderDetailPanel.OnEnter requests details for
                // CUserInfoManager.instance.m_OrderInfo.m_OrderID.
                CUserInfoManager.instance.m_OrderInfo = orderInfo;
                MonoSingleton<UIMgr>.GetInst().PushPanel("OrderDetailPanel", true);
                start = true;
            }
            else
            {
                start = true;
            }
        }
       
    }
}
