/*
 * Logs when the attached UI element is selected; the deselect handler and the JSON callback do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class ActivateNumLisentner :MonoBehaviour,ISelectHandler,IDeselectHandler
{
    public InputField ActivateNum;
    public Text inputActivateNum;
    public void OnDeselect(BaseEventData data)
    {
    }

    
    public void OnSelect(BaseEventData eventData)
    {
        Debug.Log("OnSelect");

    }
       
    void ActivateCodeGet(JsonData jsonData)
    {
    }
}
