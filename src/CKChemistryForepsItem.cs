/*
 * Forceps that finish when they touch a CKChemistryBaseItem of TargetTriggerType, looked up on the
 * collider's object or its parents. HandleFinish plays m_PlayAnimName with ActiveMarbleCloseState
 * as the callback. That callback broadcasts ActiveItemCloseState for 大理石试剂瓶, the event
 * CKChemistryClickBaseItem listens for to open its third collider stage.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class CKChemistryForepsItem : CKChemistryBaseItem
{
    public Vector3 m_StartMovePos;

    public Vector3 m_StartQue;

    
    public override void HandleFinish()
    {
        base.HandleFinish();
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            // Unlike most items here, this passes false as the second argument, together with a
            // callback.
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName, false, ActiveMarbleCloseState);

            cachedGameObject.SetActive(false);
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
        if (temp == null)
        {
            // The parent lookup lets a child collider of a composite item count as that item.
            temp = other.gameObject.GetComponentInParent<CKChemistryBaseItem>();
        }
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

        CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
        if (temp == null)
        {
            temp = other.gameObject.GetComponentInParent<CKChemistryBaseItem>();
        }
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

    //隐藏大理石瓶状态
    public void ActiveMarbleCloseState()
    {
        // CKChemistryClickBaseItem.ActiveCloseState compares this type with its own ItemType, so
        // only a matching item reacts.
        Singleton<EventMgr>.GetInst().EventTrigger(ChemistryEventType.ActiveItemCloseState, eChemistryItemType.大理石试剂瓶);
    }

    
}
