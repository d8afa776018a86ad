/*
 * A clip moved onto a target marker. OnActive shows TargetItem and OnReset and DeActive hide it,
 * with no null check, so TargetItem must be assigned. A matching CKChemistryEmptyItem on trigger
 * enter finishes the step and blocks handling, and trigger exit reverts both. HandleFinish plays
 * m_PlayAnimName and hides both the marker and the clip; EndMove tweens back to the start pose
 * over one second.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CKChemistryClipItem : CKChemistryBaseItem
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
        // Without an animation name, the clip and its marker stay visible after finishing.
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName,true, null);

            TargetItem.gameObject.SetActive(false);
            cachedGameObject.SetActive(false);
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Only a component on the collider's own object is checked, not one on its parents.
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
