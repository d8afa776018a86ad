/*
 * Passes pointer and drag events from the UI element it sits on to the linked
 * CKnowledgePointWindowSports, which does all of the slider handling. Unity's EventSystem calls
 * these handlers, so the window gets the press, the begin-drag, each drag move, the end-drag and
 * the release as separate calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimSlider : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private CKnowledgePointWindowSports cknowledgePointWindowSports;

    public void OnDrag(PointerEventData eventData)
    {
        cknowledgePointWindowSports.SliderDrag();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        cknowledgePointWindowSports.SliderStartDrag();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        cknowledgePointWindowSports.SliderDragEnd();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        cknowledgePointWindowSports.SliderClick();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        cknowledgePointWindowSports.SliderClickUp();
    }
    
}
