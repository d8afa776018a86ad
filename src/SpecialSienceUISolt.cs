/*
 * Drop slot for building the car. A dragged object is accepted only if its name contains
 * m_GameName, the slot is still open, and the car manager reports the previous part complete. The
 * parts go in the order axle, wheel, straw, balloon, tape, rubber. Accepting a part moves it into
 * the slot, tweens it to the centre with zero rotation and closes the slot. The manager's
 * OnRestartAll event reopens every slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class SpecialSienceUISolt : MonoBehaviour, IDropHandler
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
            // Axles have no prerequisite. Each later part calls isCompleteUnity with the previous
            // part's name and a count; for example, wheels need 2 axles and straws need 4 wheels.
            if (go.name.Contains("Img_axle"))
            {
                Complete(go);
            }
            else if (go.name.Contains("Img_carwheel") && SpecialSienceCarManager.instance.isCompleteUnity("Img_Axle", 2))
            {
                Complete(go);
            }
            else if (go.name.Contains("Img_straw") && SpecialSienceCarManager.instance.isCompleteUnity("Img_CarWheel", 4))
            {
                Complete(go);
            }
            else if (go.name.Contains("Img_balloon") && SpecialSienceCarManager.instance.isCompleteUnity("Img_Straw",1))
            {
                Complete(go);
            }
            else if (go.name.Contains("Img_tape") && SpecialSienceCarManager.instance.isCompleteUnity("Img_Ballon", 1))
            {
                Complete(go);
                // After placing, the tape slides to local (−90, 0, 0) and then shrinks to zero
                // scale.
                go.transform.DOLocalMove(new Vector3(-90, 0, 0), 0.5f).OnComplete(delegate ()
                {
                    go.transform.DOScale(Vector3.zero, 0.5f);
                });
            }
            else if (go.name.Contains("Img_rubber") && SpecialSienceCarManager.instance.isCompleteUnity("Img_Tape", 1))
            {
                // The rubber is the last part. Placing it shows tips, plays the success effect and
                // runs SuccessComponent.
                Complete(go);
                SpecialSienceCarManager.instance.ShowTextTips();
                SpecialSienceCarManager.instance.SuccessEffect();
                SpecialSienceCarManager.instance.SuccessComponent();
            }

        }
    }

    public void Complete(GameObject go)
    {
        go.transform.SetParent(transform);
        go.transform.DOLocalMove(Vector3.zero, 0.5f);
        go.transform.DOLocalRotate(Vector3.zero, 0.5f);
        SpecialSienceUIDrop specialSienceUIDrop = go.GetComponent<SpecialSienceUIDrop>();
        // Turning off raycasts on the placed item's group stops it from being dragged out again.
        specialSienceUIDrop.isCloseCG = true;
        specialSienceUIDrop.canvasGroup.blocksRaycasts = false;
        gameObject.SetActive(true);
        m_Image.raycastTarget = false;
        isRaycast = false;
        SpecialSienceCarManager.instance.ShowTextTips();
    }

    public void SetRaycast()
    {
        isRaycast = true;
        m_Image.raycastTarget = true;
    }

}
