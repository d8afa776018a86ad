/*
 * A drop target that shows a prompt from its GridDropInfo and accepts one Drop chip at a time. An
 * accepted chip moves under slotPa and is reported to CKEventManager as event 1. While the slot is
 * full it sends further chips back with ResetPos, and it opens again only when the pointer enters
 * or leaves it while it has no children. ShowAnswer grades the chip inside it against the
 * comma-separated idList and reveals the answer with a right or wrong title.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class Slot : MonoBehaviour,  IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Text textAnswer;
    public Text textCopy;
    public Text textContent;
    public Image imgContent;
    public Transform slotPa;
    public GameObject goAnswer;
    public GameObject trueTitle;
    public GameObject falseTitle;
    public GameObject goContent;
    public bool canRecive = true;
    public bool isTrue = false;

    private GridDropInfo mInfo;

    private void Start()
    {
        // Making the parent the first sibling draws it behind its later siblings, so chips dragged
        // across it stay visible above it.
        transform.parent.SetAsFirstSibling();
    }

    public void Init(GridDropInfo info)
    {
        textAnswer.text = textCopy.text = info.answer;
        // Both fields must be non-null here; the content block is hidden only when both are empty.
        if (info.content.Length <= 0 && info.img.Length <= 0)
        {
            goContent.SetActive(false);
        }
        textContent.text = info.content;
            Singleton<NetworkMgr>.GetInst().GetSprite(info.img, (isSuccess, msg, sprite) => {
                if (isSuccess)
                {
                    imgContent.sprite = sprite;
                    imgContent.SetNativeSize();
                    textContent.gameObject.SetActive(false);
                    imgContent.gameObject.SetActive(true);
                }
                else
                {
                    DebugHelper.Log("加载图片失败");
                }

            });
        mInfo = info;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        if (transform.childCount <= 0)
        {
            canRecive = true;
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (transform.childCount <= 0)
        {
            canRecive = true;
        }

    }


    public void OnDrop(PointerEventData eventData)
    {
        GameObject go = eventData.pointerDrag;
        if (canRecive)
        {
            CKEventManager.instance.NotifyKListener(1);
            go.transform.SetParent(slotPa);
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            canRecive = false;
        }
        else
        {
            go.GetComponent<Drop>().ResetPos();
        }

    }

    public void ShowAnswer()
    {
        goAnswer.SetActive(true);
        trueTitle.SetActive(CheckAnswer());
        falseTitle.SetActive(!CheckAnswer());
        isTrue = CheckAnswer();
    }


    public void HideAnswer()
    {
        goAnswer.SetActive(false);
    }

    private bool CheckAnswer()
    {
        // Finds a chip anywhere below this object; with no chip the answer counts as wrong.
        Drop drop = GetComponentInChildren<Drop>();
        if (drop != null)
        {
            // The fullwidth comma is first turned into ',', so '3，5' and '3,5' both split into IDs
            // 3 and 5 before they are checked against the chip's option_id.
            if (CStringExt.Contains(mInfo.idList.Replace('，', ',').Split(','), drop.mInfo.option_id))
            {
                return true;
            }
        }

        return false;
    }
}
