/*
 * Long glass tube that snaps to m_StartMovePos and the m_StartQue Euler angles when a drag starts,
 * then finishes in two stages. While targetTriigerIdx is 0, it waits for a CKChemistryBaseItem of
 * TargetTriggerType and then takes TriggerItemList[1] as the new target. After that, a matching
 * CKChemistryEmptyItem finishes it, and leaving one reverts. OnActive shows TargetItem and OnReset
 * and DeActive hide it, so TargetItem must be assigned.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CKChemistryLongGlassItem : CKChemistryBaseItem
{
    public Vector3 m_StartMovePos;
    public Vector3 m_StartQue;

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
    public override void StartMove()
    {
        base.StartMove();

        this.cachedTransform.position = m_StartMovePos;
        this.cachedTransform.rotation = Quaternion.Euler(m_StartQue.x, m_StartQue.y, m_StartQue.z);

    }

    public override void HandleFinish()
    {
        base.HandleFinish();
        // The marker is left active when the tube hides itself.
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName, true, null);

            cachedGameObject.SetActive(false);
        }
    }

    //只是这个上面才有两触发器

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // The first stage looks for an item and the second for a marker, so the two
        // TriggerItemList entries name different kinds of object.
        if (targetTriigerIdx == 0)
        {
            CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
            if (temp != null)
            {
                if (temp.ItemType == TargetTriggerType)
                {
                    targetTriigerIdx++;
                    TargetTriggerType = TriggerItemList[targetTriigerIdx];
                }
            }
        }
        else
        {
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

    }

    public override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        // Exits only count once the first stage has advanced the index to 1.
        if (targetTriigerIdx == 1)
        {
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


    }

    public override void EndMove()
    {
        // Both tweens start together and last one second; base.EndMove is not called.
        cachedTransform.DOMove(originPos, 1f);
        cachedTransform.DORotateQuaternion(originQua, 1f);
    }
}
