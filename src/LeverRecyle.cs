/*
 * Acts as a drop target for weight stacks hung on either lever side: it destroys the dropped
 * stack, then after half a second raises GAMCLOCFAIL and hides itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LeverRecyle : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        GameObject go = eventData.pointerDrag;
        if (go != null)
        {
            if (go.GetComponent<PhyUIDrag>().isLeft || go.GetComponent<PhyUIDrag>().isRight)
            {
                go.GetComponent<PhyUIDrag>().MDestroy();
                Invoke("Lock", 0.5F);
            }
        }
    }

    void Lock()
    {
        Singleton<EventMgr>.GetInst().EventTrigger(EventMgr.EventType.GAMCLOCFAIL);
        Debug.LogError("锁住钩码");
        gameObject.SetActive(false);
    }
}
