/*
 * Drags a hook weight on the lever UI and settles where it lands. A drop on a slot calls ResetPos,
 * which reparents the weight and sets isDestry. OnEndDrag then recounts the slot, restacks the
 * weights carried along, and relocks slots. A drop elsewhere, with isRest still true, returns the
 * weight to m_Parent at its start position and plays a fail effect. The bottom weight (m_Layer 1)
 * carries those listed in gameObjectsDrag.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PhyUIDrag : CUIDrag, IEndDragHandler, IBeginDragHandler
{
    [HideInInspector]
    public RectTransform rectTransfrom;
    private CanvasGroup canvasGroup;
    private Vector3 m_pos;
    public Transform m_Parent;
    public int m_LeverValue;
    public TDRotation m_TDRotation;
    private bool isDestry;
    public int m_Layer;
    private bool isRest = true;
    public List<GameObject> gameObjectsDrag = new List<GameObject>();
    public bool isLeft;
    public bool isRight;

    private Transform m_parent;
    // Use this for initialization
    void Start()
    {
        rectTransfrom = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        // This world position is restored when a drag ends outside any slot.
        m_pos = gameObject.transform.position;
    }
    public override void OnDrag(PointerEventData eventData)
    {
        // Stops raycasts from hitting the dragged weight so that the slot or recycle area under
        // the pointer gets the drop.
        canvasGroup.blocksRaycasts = false;
        m_TDRotation.m_WeightRecyle.SetActive(true);
        base.OnDrag(eventData);
        if (m_Layer == 1)
        {
            // Only the bottom weight pulls the weights above it along.
            UIFollow(gameObjectsDrag);

        }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        Singleton<EventMgr>.GetInst().EventTrigger(EventMgr.EventType.GAMCLOCFAIL);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Unity runs the drop handler before this method. After ResetPos has run once, this branch
        // is skipped for later drags of this weight.
        if (isRest)
        {
            transform.SetParent(m_Parent);
            rectTransfrom.anchorMin = new Vector2(0.5F, 0.5F);
            rectTransfrom.anchorMax = new Vector2(0.5F, 0.5F);


            // Clears the guide and shows the effect only when both sides have a nonzero moment and
            // no error is being shown.
            if (!m_TDRotation.isShowError && m_TDRotation.m_LeftLeverValue.GetLeverValue() > 0 && m_TDRotation.m_RightLeverValue.GetLeverValue() > 0)
            {
                m_TDRotation.m_TextGuide.text = "";
                m_TDRotation.m_TxtEffect.transform.DOScale(1, 0.5F);
            }
            if (!m_TDRotation.isAdjustmentBalance)
            {
                m_TDRotation.m_TextGuide.text = "拖动带刻度的杠杆支架，将杠杆支架放在水平桌面上，<size=21><color=#FF0000>并调节杠杆平衡。</color></size>";
            }
            // The fail effect appears at the pointer, grows over 0.8 s, then shrinks back over 0.3
            // s.
            m_TDRotation.m_FailEffect.transform.DOScale(new Vector3(1, 1, 1), 0.8F).SetEase(Ease.OutExpo).OnComplete(delegate
           {
               m_TDRotation.m_FailEffect.transform.DOScale(0, 0.3F);
           });
            m_TDRotation.m_FailEffect.transform.position = Input.mousePosition;
            transform.position = m_pos;
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        if (isDestry)
        {
            rectTransfrom.anchoredPosition = new Vector2(0, 0);
            PhyUISlot slot = m_parent.GetComponent<PhyUISlot>();
            // The count is taken from the slot's children, which include this weight and any
            // weights moved with it.
            slot.m_LeverValue.leverNum = slot.transform.childCount;
            slot.m_LeverValue.leverValue = slot.GetChildAllValue();
            isLeft = slot.isLeft;
            isRight = slot.isRight;
            // A pivot y equal to the layer hangs each weight one height further below the slot's
            // anchor: layer 1 sits just under it, and layer 3 sits two heights lower.
            rectTransfrom.pivot = new Vector2(0.5F, m_Layer);
            for (int i = 0; i < gameObjectsDrag.Count; i++)
            {
                if (gameObjectsDrag[i] != null)
                {
                    int m_childLayer = gameObjectsDrag[i].GetComponent<PhyUIDrag>().m_Layer;
                    gameObjectsDrag[i].GetComponent<PhyUIDrag>().isLeft = slot.isLeft;
                    gameObjectsDrag[i].GetComponent<PhyUIDrag>().isRight = slot.isRight;
                    gameObjectsDrag[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    gameObjectsDrag[i].GetComponent<RectTransform>().pivot = new Vector2(0.5F, m_childLayer);
                }
            }
            Singleton<EventMgr>.GetInst().EventTrigger(EventMgr.EventType.GAMEADJUSTBALANCE);
            m_TDRotation.m_LeftLeverValue.LockOtherSlot();
            m_TDRotation.m_RightLeverValue.LockOtherSlot();
        }
        // Every slot listens for GAMCLOCFAIL and recomputes which of its weights can be grabbed.
        Singleton<EventMgr>.GetInst().EventTrigger(EventMgr.EventType.GAMCLOCFAIL);
        canvasGroup.blocksRaycasts = true;
        m_TDRotation.m_WeightRecyle.SetActive(false);
    }

    public void ResetPos(Transform parent)
    {
        isRest = false;
        m_parent = parent;
        transform.SetParent(parent);
        rectTransfrom.anchorMin = new Vector2(0.5F, 0.5F);
        rectTransfrom.anchorMax = new Vector2(0.5F, 0.5F);
        rectTransfrom.anchoredPosition = new Vector2(0, 0);
        rectTransfrom.transform.localEulerAngles = new Vector3(0, 0, 0);
        // Pivot y is one past the slot's stored count, so the new weight hangs below the ones
        // already there.
        rectTransfrom.pivot = new Vector2(0.5F, parent.GetComponent<PhyUISlot>().m_LeverValue.leverNum + 1);
        transform.SetAsLastSibling();
        isDestry = true;
        m_TDRotation.ClearAllGame();
        m_TDRotation.CreateUI();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Lifting a bottom weight reopens every slot on its side, so the whole stack can move to
        // any of them.
        if (m_Layer == 1)
        {
            if (isLeft)
            {
                m_TDRotation.m_LeftLeverValue.UnLockSlot();
            }
            else
            {
                m_TDRotation.m_RightLeverValue.UnLockSlot();
            }
        }
        if (m_parent != null)
        {
            PhyUISlot m_slot = m_parent.GetComponent<PhyUISlot>();
            // An upper weight removes only its own value from the slot. The bottom weight takes
            // the whole stack with it, so the slot is zeroed.
            if (m_Layer != 1)
            {
                m_slot.m_LeverValue.leverValue -= m_LeverValue;
                m_slot.m_LeverValue.leverNum--;
                // The slot shrinks by one weight height only if it is tall enough.
                m_slot.GetHeight();
                Debug.LogError("---m_parent.GetComponent<PhyUISlot>().m_LeverValue.leverValue---" + m_slot.m_LeverValue.leverValue);
            }
            else
            {
                m_slot.m_LeverValue.leverValue = 0;
                m_slot.m_LeverValue.leverNum = 0;
                m_slot.GetHeight();
            }
        }
    }

    public void UIFollow(List<GameObject> gameObjects)
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            if (gameObjects[i] != null)
            {
                gameObjects[i].transform.position = this.transform.position;
            }
        }
    }
    public void MDestroy()
    {
        for (int i = 0; i < gameObjectsDrag.Count; i++)
        {
            if (gameObjectsDrag[i] != null)
            {
                Destroy(gameObjectsDrag[i]);
            }
        }
        Destroy(gameObject);
        // The end of this drag must not count the slot again: the weights are still its children
        // until the end of the frame.
        isDestry = false;
        Singleton<EventMgr>.GetInst().EventTrigger(EventMgr.EventType.GAMEADJUSTBALANCE);
    }
}
