/*
 * Drag item for the 0308 car exercise. Starting a drag shows the manager's text, and on the first
 * drag only, this object's number. Ending a drag over the element named Tool_Window restarts the
 * item and passes its name to AddNumber.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
public class SpecialScienceDrap0308 : SpecialSienceUIDrop
{
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (GetOverUI(m_canvas) != null)
        {
            Debug.LogError("GetOverUI---" + GetOverUI(m_canvas).name);
            if (GetOverUI(m_canvas).name.Equals("Tool_Window"))
            {
                Restart();
                SpecialSienceCarManager.instance.AddNumber(gameObject.name);
            }
        }
        // Runs after the Tool_Window check whatever its outcome.
        base.OnEndDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        SpecialSienceCarManager.instance.ShowText();

        if (isFirstPoint)
        {
            isFirstPoint = false;
            SpecialSienceCarManager.instance.ShowNumber(gameObject.name);
        }
    }


}
