/*
 * Reads the Lever_value record of every slot under m_Parent for one side of the lever. From these
 * it gives the first loaded slot's position and length, a weight value and the summed moment, and
 * it switches which slots accept raycasts. Start only sizes the array. GetLeverPostion,
 * GetWeightValue and GetLeverValue fill it from each slot's m_LeverValue. Lever_value is a class,
 * so the entries point at the slots' own records. GetLeverTableValue and GetLenght only read the
 * array, so a filling getter must run before them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeverValueManager : MonoBehaviour
{
    public Transform m_Parent;
    private Lever_value[] lever_Value;
    public int m_Value;
    public bool LeverDirection { get; set; }
    private void Start()
    {
        // Entries stay null until one of the filling getters runs.
        lever_Value = new Lever_value[m_Parent.childCount];
    }
    /// <summary>
    /// 获取杠杆位置
    /// </summary>
    /// <returns></returns>
    public Vector2 GetLeverPostion()
    {
        Vector2 pos = Vector2.zero;
        for (int i = 0; i < lever_Value.Length; i++)
        {
            lever_Value[i] = m_Parent.GetChild(i).GetComponent<PhyUISlot>().m_LeverValue;
            if (lever_Value[i].leverValue > 0)
            {
                // Puts the point 10 below the slot's anchored position; if no slot is loaded, the
                // result stays (0,0).
                pos = new Vector2(lever_Value[i].leverPos.x, lever_Value[i].leverPos.y - 10.0F);
                break;
            }
        }
        return pos;
    }


    /// <summary>
    /// 获取挂的重物的值
    /// </summary>
    /// <returns></returns>
    public int GetWeightValue()
    {
        int value = 0;
        for (int i = 0; i < lever_Value.Length; i++)
        {
            lever_Value[i] = m_Parent.GetChild(i).GetComponent<PhyUISlot>().m_LeverValue;
            if (lever_Value[i].leverValue > 0)
            {
                // There is no break here, so the last loaded slot wins: slots holding 2 and then 3
                // return 3.
                value = lever_Value[i].leverValue;
            }
        }
        return value;
    }
    /// <summary>
    /// 获取钩码的数值
    /// </summary>
    /// <returns></returns>
    public int GetLeverValue()
    {
        // The sum is kept in m_Value because LockOtherSlot decides locking from it.
        m_Value = 0;
        for (int i = 0; i < lever_Value.Length; i++)
        {
            lever_Value[i] = m_Parent.GetChild(i).GetComponent<PhyUISlot>().m_LeverValue;
            if (lever_Value[i].leverValue > 0)
            {
                // Adds leverValue times lenghtValue: a slot of 2 at length 3 plus a slot of 1 at
                // length 4 gives 6 + 4 = 10.
                m_Value += lever_Value[i].Value;
            }
        }
        return m_Value;
    }
    /// <summary>
    /// 不一样的钩码表格
    /// </summary>
    /// <returns></returns>
    public List<Lever_value> GetLeverTableValue()
    {
        List<Lever_value> lever_Value_res = new List<Lever_value>();
        for (int i = 0; i < lever_Value.Length; i++)
        {
            if (lever_Value[i].leverValue > 0)
            {
                lever_Value_res.Add(lever_Value[i]);
                Debug.LogError("--长度--" + lever_Value[i].lenghtValue + "--数量--" + lever_Value[i].leverNum + "--值--" + lever_Value[i].leverValue);
                break;
            }
        }
        return lever_Value_res;
    }

    public void LockOtherSlot()
    {
        for (int i = 0; i < lever_Value.Length; i++)
        {
            // With no moment on this side, every slot accepts drops. Otherwise only slots already
            // holding at least one weight do.
            if (m_Value == 0)
            {
                m_Parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else if (m_Parent.GetChild(i).GetComponent<PhyUISlot>().m_LeverValue.leverNum >= 1)
            {
                m_Parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                m_Parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }
    /// <summary>
    /// 获取又钩码产生的杠杆的长度
    /// </summary>
    /// <returns></returns>
    public int GetLenght()
    {
        int lenght = 0;
        for (int i = 0; i < lever_Value.Length; i++)
        {
            if (lever_Value[i].leverValue > 0)
            {
                // Reads the slot's live record, which is the same object as the array entry.
                lenght = m_Parent.GetChild(i).GetComponent<PhyUISlot>().m_LeverValue.lenghtValue;
                break;
            }
        }
        return lenght;
    }
    public int GetNumValue()
    {
        int num = 0;
        for (int i = 0; i < lever_Value.Length; i++)
        {
            // Counts the weights in every slot, loaded or not, reading the slots directly instead
            // of the array.
            num += m_Parent.GetChild(i).GetComponent<PhyUISlot>().m_LeverValue.leverNum;
        }
        return num;
    }

    public void LockALLSlot()
    {
        for (int i = 0; i < lever_Value.Length; i++)
        {
            m_Parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
    public void UnLockSlot()
    {
        for (int i = 0; i < lever_Value.Length; i++)
        {
            m_Parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }
    public void Restart()
    {
        m_Value = 0;
        for (int i = 0; i < lever_Value.Length; i++)
        {
            m_Parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            // Each slot is reopened and emptied before GAMEADJUSTBALANCE is raised once for the
            // side.
            m_Parent.GetChild(i).GetComponent<PhyUISlot>().ClearAllWeight();
        }
        Singleton<EventMgr>.GetInst().EventTrigger(EventMgr.EventType.GAMEADJUSTBALANCE);
    }
}
