/*
 * Holds the knowledge manager's camera action type at 0 while the pointer presses or drags this
 * text area, then restores the value saved at press time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextScrollRect : MonoBehaviour, IDragHandler,IEventSystemHandler, IEndDragHandler, IPointerDownHandler,IPointerUpHandler
{
    private int ckCameraActionType = 0;
    public void OnDrag(PointerEventData eventData)
    {
        CKnowledgeManager.instance.ckCameraActionType = 0;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CKnowledgeManager.instance.ckCameraActionType = ckCameraActionType;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Saves the prior type before zeroing it, so release or drag end can put it back.
        ckCameraActionType = CKnowledgeManager.instance.ckCameraActionType;
        CKnowledgeManager.instance.ckCameraActionType = 0;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        CKnowledgeManager.instance.ckCameraActionType = ckCameraActionType;
    }
}
