/*
 * Hydrochloric acid bottle poured at a CKChemistryEmptyItem marker; OnActive shows the marker and
 * OnReset and DeActive hide it, so TargetItem must be assigned. Entering a matching marker
 * finishes the step, and leaving it reverts. HandleFinish plays m_PlayAnimName with
 * ActiveHclCloseState as the callback. That callback raises ActiveItemCloseState for 稀盐酸试剂瓶帽, the
 * event CKChemistryHclHatItem.ActiveCloseState uses to open its second click stage.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 取稀盐酸
/// </summary>

public class CKChemistryHclBottleItem : CKChemistryBaseItem
{
    public CKChemistryEmptyItem TargetItem;

    public override void OnActive()
    {
        base.OnActive();

        TargetItem.gameObject.SetActive(true);


    }
    public override void OnReset()
    {
        base.OnReset();

        TargetItem.gameObject.SetActive(false);
    }

    public override void DeActive()
    {
        base.DeActive();

        TargetItem.gameObject.SetActive(false);
    }

    public override void HandleFinish()
    {
        base.HandleFinish();
        // The bottle hides itself here but, unlike the clip and glass items, leaves TargetItem
        // visible.
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName,false, ActiveHclCloseState);

            cachedGameObject.SetActive(false);
        }
    }

    //稀盐酸完成动画播完事件
    public void ActiveHclCloseState()
    {
        Singleton<EventMgr>.GetInst().EventTrigger(ChemistryEventType.ActiveItemCloseState, eChemistryItemType.稀盐酸试剂瓶帽);
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Only markers count here, not other items, and the component must sit on the collider's
        // own object.
        CKChemistryEmptyItem temp = other.gameObject.GetComponent<CKChemistryEmptyItem>();
        if (temp != null)
        {
            if (temp.ItemType == TargetTriggerType)
            {
                HasFinish = true;
                CanHandler = false;
            }
        }
    }

    public override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        CKChemistryEmptyItem temp = other.gameObject.GetComponent<CKChemistryEmptyItem>();
        if (temp != null)
        {
            if (temp.ItemType == TargetTriggerType)
            {
                HasFinish = false;
                CanHandler = true;
            }
        }
    }

    public override void EndMove()
    {
        cachedTransform.DOMove(originPos, 1f);
        cachedTransform.DORotateQuaternion(originQua, 1f);
    }

}
