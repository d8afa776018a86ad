/*
 * Drop slot for the 0308 car, with a shorter chain than SpecialSienceUISolt. Axles have no
 * prerequisite, a wheel needs two completed axles, and tape needs one completed wheel. Complete
 * moves the dropped object into the slot, centres it, blocks its raycasts and closes the slot
 * until OnRestartAll calls SetRaycast.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class SpecialSienceUISolt0308 : MonoBehaviour, IDropHandler
{
    public string m_GameName;
    //是否可以点击
    public bool isRaycast = true;
    [HideInInspector]
    public Image m_Image;

    void Start()
    {
        m_Image = transform.GetComponent<Image>();
        SpecialSienceCarManager.instance.OnRestartAll += SetRaycast;
    }

    public void OnDrop(PointerEventData eventData)
    {
        GameObject go = eventData.pointerDrag;
        if (go != null && go.name.Contains(m_GameName) && isRaycast)
        {
            if (go.name.Contains("Img_axle"))
            {
                Complete(go);
            }
            else if (go.name.Contains("Img_carwheel") && SpecialSienceCarManager.instance.isCompleteUnity("Img_Axle", 2))
            {
                Complete(go);
            }
            else if (go.name.Contains("Img_tape") && SpecialSienceCarManager.instance.isCompleteUnity("Img_CarWheel", 1))
            {
                Complete(go);
                // Once the tape reaches (−90, 0, 0), its size tweens to 355×30 and then its scale
                // goes to zero. At the same moment the manager shows text, plays the success
                // effect and runs SuccessComponent0308, so these fire after the slide but before
                // the shrink.
                go.transform.DOLocalMove(new Vector3(-90, 0, 0), 0.5f).OnComplete(delegate ()
                {
                    go.GetComponent<RectTransform>().DOSizeDelta(new Vector2(355,30), 0.5f).OnComplete(delegate () {
                        go.transform.DOScale(Vector3.zero, 0.5f);
                    });
                    SpecialSienceCarManager.instance.ShowText();
                    SpecialSienceCarManager.instance.SuccessEffect();
                    SpecialSienceCarManager.instance.SuccessComponent0308();
                });
                
            }
        }
    }

    public void Complete(GameObject go)
    {
        go.transform.SetParent(transform);
        go.transform.DOLocalMove(Vector3.zero, 0.5f);
        go.transform.DOLocalRotate(Vector3.zero, 0.5f);
        SpecialSienceUIDrop specialSienceUIDrop = go.GetComponent<SpecialSienceUIDrop>();
        specialSienceUIDrop.isCloseCG = true;
        specialSienceUIDrop.canvasGroup.blocksRaycasts = false;
        gameObject.SetActive(true);
        m_Image.raycastTarget = false;
        isRaycast = false;
        SpecialSienceCarManager.instance.ShowText();
    }

    /// <summary>
    /// Subscribed in Start, so a slot reopens only if its Start ran before OnRestartAll fires.
    /// </summary>
    public void SetRaycast()
    {
        isRaycast = true;
        m_Image.raycastTarget = true;
    }

}
