/*
 * Wood splint piece: picking it up snaps it to a start pose, and it counts as finished only while
 * touching an item of its target type. Released there, it requests its animation through event
 * 6021 without advancing the stage, asks for its label after a 3 second delay, and hides itself;
 * when the animation stops, the callback raises event 6023 for the 酒精灯 item. Released anywhere
 * else, it tweens back to its origin over one second.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 木片
/// </summary>
public class CkChemistryWoodItem : CKChemistryBaseItem
{
    /// <summary>
    /// 开始时候的移动位置
    /// </summary>
    public Vector3 m_StartMovePos;
    public Vector3 m_StartQue;

    /// <summary>
    /// 点燃时候弹出来的Label
    /// </summary>
    public string m_LabelStr;

    public override void OnActive()
    {
        base.OnActive();
    }

    public override void StartMove()
    {
        base.StartMove();
        cachedTransform.position = m_StartMovePos;
        cachedTransform.rotation = Quaternion.Euler(m_StartQue);
    }

    public override void HandleFinish()
    {
        base.HandleFinish();
        // With no animation name the item stays visible and no events fire.
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            Singleton<EventMgr>.GetInst().EventTrigger(6021,m_PlayAnimName,false, new System.Action(ActiveAlcoholLampCloseState));
            if (!string.IsNullOrEmpty(m_LabelStr))
            {
                Singleton<EventMgr>.GetInst().EventTrigger(6025, m_LabelStr, true, 3.0f);
            }
            cachedGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 触发进入
    /// </summary>
    /// <param name="other"></param>
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        CKChemistryBaseItem item = CKChemistryBaseItem.FindItem<CKChemistryBaseItem>(other.gameObject);
        if (item != null && item.ItemType == TargetTriggerType)
        {
            HasFinish = true;
            CanHandler = false;
        }
    }

    public override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        CKChemistryBaseItem item = CKChemistryBaseItem.FindItem<CKChemistryBaseItem>(other.gameObject);
        if (item != null && item.ItemType == TargetTriggerType)
        {
            // Leaving the target clears the finish mark and unlocks the item, so a release after
            // moving away returns it to its origin.
            HasFinish = false;
            CanHandler = true;
        }
    }

    public override void EndMove()
    {
        cachedTransform.DOMove(originPos, 1.0f);
        cachedTransform.DORotateQuaternion(originQua, 1.0f);
    }

    public void ActiveAlcoholLampCloseState()
    {
        Singleton<EventMgr>.GetInst().EventTrigger(6023, eChemistryItemType.酒精灯);
    }
}
