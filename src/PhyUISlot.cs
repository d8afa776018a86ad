/*
 * Models one hook position on the lever. Lever_value holds the summed weight value, the hook's
 * length and the number of weights, and Value gives their product. PhyUISlot accepts drops,
 * reparents the dragged stack under itself, recounts its children and grows by 60 per drop. It
 * listens for GAMEROTATION to tilt and for GAMCLOCFAIL to decide which stacked weights stay
 * draggable, and it wires the bottom weight to carry the rest.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class Lever_value
{
    public int leverValue;
    public int lenghtValue;
    public int leverNum;
    public int Value
    {
        get
        {
            // For example, value 3 at length 4 gives 12.
            return leverValue * lenghtValue;
        }
    }
    public Vector2 leverPos;
}

public class PhyUISlot : MonoBehaviour, IDropHandler
{
    public Lever_value m_LeverValue;
    public TDRotation m_TDRotation;
    private float m_Width;
    private float m_Height;
    private RectTransform m_RectTransform;
    public bool isLeft;
    public bool isRight;
    // Use this for initialization
    void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();
        // This anchored position is captured once and later returned, shifted, by
        // LeverValueManager.GetLeverPostion.
        m_LeverValue.leverPos = new Vector2(m_RectTransform.anchoredPosition.x, m_RectTransform.anchoredPosition.y);
        Singleton<EventMgr>.GetInst().AddEventListener(EventMgr.EventType.GAMEROTATION, LeverRotation);
        Singleton<EventMgr>.GetInst().AddEventListener(EventMgr.EventType.GAMCLOCFAIL, LockNotOnTopGameObject);
        m_Width = m_RectTransform.sizeDelta.x;
        m_Height = m_RectTransform.sizeDelta.y;
    }
    public void OnDrop(PointerEventData eventData)
    {
        GameObject go = eventData.pointerDrag;
        if (go != null)
        {
            go.GetComponent<PhyUIDrag>().ResetPos(transform);
            // Set after the dragged weight is reparented, so each carried weight's ResetPos reads
            // a count that includes it.
            m_LeverValue.leverNum = transform.childCount;
            for (int i = 0; i < go.GetComponent<PhyUIDrag>().gameObjectsDrag.Count; i++)
            {
                go.GetComponent<PhyUIDrag>().gameObjectsDrag[i].GetComponent<PhyUIDrag>().ResetPos(transform);
            }
            m_LeverValue.leverNum = transform.childCount;
            m_LeverValue.leverValue = GetChildAllValue();

            // The slot grows by 60 per drop, not per weight; GetHeight shrinks it by the same 60.
            m_Height += 60F;
            m_RectTransform.sizeDelta = new Vector2(m_Width, m_Height);
        }
        LockNotOnTopGameObject();
    }

    /// <summary>
    /// 获取挂在的总个数
    /// </summary>
    /// <returns></returns>
    public int GetChildAllValue()
    {
        int m_ChildCount = transform.childCount;
        int value = 0;
        for (int i = 0; i < m_ChildCount; i++)
        {
            int m_childValue = transform.GetChild(i).GetComponent<PhyUIDrag>().m_LeverValue;
            value += m_childValue;
        }
        return value;
    }
    /// <summary>
    /// 使最上层的物品可以拖动
    /// </summary>
    public void LockNotOnTopGameObject()
    {
        // Every weight needs its own CanvasGroup, or GetComponent returns null and this throws.
        int m_ChildCount = transform.childCount;
        // With three or more weights, only the bottom and top ones take raycasts: the bottom drags
        // the whole stack, the top lifts off alone, and those between cannot be grabbed. A single
        // weight is left as it is.
        if (m_ChildCount >= 3)
        {
            transform.GetChild(m_ChildCount - 1).GetComponent<CanvasGroup>().blocksRaycasts = true;
            transform.GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = true;
            for (int i = 1; i < m_ChildCount - 1; i++)
            {
                transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
        else if (m_ChildCount == 2)
        {
            for (int i = 0; i < m_ChildCount; i++)
            {
                transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
        DrogAllLever();
        SetIndexInDrag();

    }
    public void SetIndexInDrag()
    {
        if (transform.childCount == 0)
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            // Layers are 1-based in sibling order, so child 0 is layer 1, the weight that carries
            // the stack.
            transform.GetChild(i).GetComponent<PhyUIDrag>().m_Layer = i + 1;
        }
    }
    /// <summary>
    /// 让最上层的钩码拖动所有的
    /// </summary>
    public void DrogAllLever()
    {

        if (transform.childCount == 0)
        {
            return;
        }
        List<GameObject> m_gameobjects = new List<GameObject>();
        // The bottom weight's list is replaced with all later siblings; a slot with one child
        // leaves it an empty list.
        transform.GetChild(0).GetComponent<PhyUIDrag>().gameObjectsDrag.Clear();
        for (int i = 1; i < transform.childCount; i++)
        {
            m_gameobjects.Add(transform.GetChild(i).gameObject);
        }
        transform.GetChild(0).GetComponent<PhyUIDrag>().gameObjectsDrag = m_gameobjects;
    }
    /// <summary>
    /// 杠杆旋转
    /// </summary>
    public void LeverRotation()
    {
        float value = m_TDRotation.uiDragValue;
        // The tilt is clamped to ±30: an input of 45 rotates the slot to z = -30 over 2.5 s.
        if (value > 30)
        {
            value = 30;
        }
        else if (value < -30)
        {
            value = -30;
        }
        gameObject.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -value), 2.5F).SetEase(Ease.InOutQuad);
    }
    public void GetHeight()
    {
        // Shrinks only at 150 or more: 150 becomes 90, while 149 stays as it is.
        if (m_Height >= 150)
        {
            m_Height -= 60;
            m_RectTransform.sizeDelta = new Vector2(m_Width, m_Height);
            Debug.LogError("m_Height---" + m_Height);
        }
    }
    public void ClearAllWeight()
    {
        int m_Childs = transform.childCount;
        m_Height = 90;
        if (m_Childs > 0)
        {
            m_LeverValue.leverNum = 0;
            m_LeverValue.leverValue = 0;
            for (int i = 0; i < m_Childs; i++)
            {
                // Destroy takes effect at the end of the frame, so the child indices stay valid
                // during this loop.
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
    private void OnDestroy()
    {
        // Removes the same delegates that Start added, so the event manager no longer calls this
        // slot.
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventMgr.EventType.GAMEROTATION, LeverRotation);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventMgr.EventType.GAMCLOCFAIL, LockNotOnTopGameObject);
    }
}
