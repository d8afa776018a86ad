/*
 * Glass item dropped onto a CKChemistryEmptyItem marker. OnActive shows TargetItem and raises
 * UIItemLabel with null and false, the opposite flag to the one CKChemistryBeakerItem sends to
 * show a label. OnReset and DeActive hide the marker, which must be assigned. Trigger enter and
 * exit set and clear the finished state, and HandleFinish plays the animation and hides both the
 * marker and the item.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CKChemistryGlassItem : CKChemistryBaseItem
{
    public CKChemistryEmptyItem TargetItem;

    public override void OnActive()
    {
        base.OnActive();

        TargetItem.gameObject.SetActive(true);

        Singleton<EventMgr>.GetInst().EventTrigger<string, bool, float>(ChemistryEventType.UIItemLabel, null, false,0.0f);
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
        // An empty animation name leaves both the marker and the glass visible.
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


        // FindItem from the base class resolves the marker here, instead of a direct GetComponent.
        CKChemistryEmptyItem temp = FindItem<CKChemistryEmptyItem>(other.gameObject);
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

        CKChemistryEmptyItem temp = FindItem<CKChemistryEmptyItem>(other.gameObject);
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
