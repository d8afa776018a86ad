/*
 * Detects a long press on an input field. A press resets the timer and starts a coroutine that
 * adds elapsed time each physics step, calling Copy once more than 1.5 seconds pass, unless a
 * click has cleared overEnd first. Deselecting stores the field's text in
 * ActivatePanel.lastActivate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActivateNumInputFiled: EventTrigger 
{
    bool overEnd = true;
    float startTime = 0;
     
    IEnumerator  onStartTime()
    {
      yield  return new WaitForFixedUpdate();
       
        while (overEnd)
        {
        yield  return new WaitForFixedUpdate();

            if (startTime > 1.5f)
            {
                Copy();
                break;
            }

            Debug.Log(startTime);
            startTime += Time.deltaTime;
        }
        
    }
    public override void OnDeselect(BaseEventData eventData)
    { 
    Debug.Log("ActivateNumInputFiled-OnDeselect");
        ActivatePanel.lastActivate = this.GetComponent<InputField>().text;
    }
    public override void OnPointerDown(PointerEventData eventData)
    { 
        startTime = 0;
        Debug.Log("ActivateNumInputFiled-OnPointerDown");
        // Each press restarts from zero; a click ends the loop at its next check without calling
        // Copy.
        overEnd = true;
        StartCoroutine( onStartTime() ); 
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("ActivateNumInputFiled-OnPointerClick"); 
        overEnd = false;
    } 
    public void Copy()
    {
    }
}
