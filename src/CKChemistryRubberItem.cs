/*
 * Rubber stopper that finishes when it touches a CKChemistryBaseItem of TargetTriggerType and
 * un-finishes when it leaves. HandleFinish raises FinishTriggerScene naming 短玻璃导管 and None, then
 * raises PlayAnim, then hides the stopper. EndMove tweens the stopper back to its origin over one
 * second.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CKChemistryRubberItem : CKChemistryBaseItem
{
    public Vector3 m_StartMovePos;

    public Vector3 m_StartQue;


    public override void HandleFinish()
    {
        base.HandleFinish();
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            // Both events fire only when an animation name is set; the scene event goes first, the
            // opposite order to CKChemistryLongFunnelItem.
            Singleton<EventMgr>.GetInst().EventTrigger(ChemistryEventType.FinishTriggerScene, eChemistryItemType.短玻璃导管, eChemistryItemType.None);

            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName, true, null);

            cachedGameObject.SetActive(false);
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // The component must be on the collider's own object; unlike the forceps, parents are not
        // searched.
        CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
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
