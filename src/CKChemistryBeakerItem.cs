/*
 * A beaker that the user drags onto a target marker. OnActive shows TargetItem, and OnReset and
 * DeActive hide it again; all three null-check it, so the marker is optional. Entering a trigger
 * whose CKChemistryEmptyItem has the expected type marks the step finished and blocks further
 * handling, and leaving that trigger undoes it. HandleFinish raises PlayAnim with ShowLabel as the
 * callback, and ShowLabel raises the label event when m_LabelStr is set.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
using DG.Tweening;

public class CKChemistryBeakerItem : CKChemistryBaseItem
{
    public CKChemistryEmptyItem TargetItem;

    public string m_LabelStr;//标签信息

    public override void OnActive()
    {
        base.OnActive();

        if(TargetItem)
        {
            TargetItem.gameObject.SetActive(true);
        }

    }
    public override void OnReset()
    {
        base.OnReset();

        if (TargetItem)
        {
            TargetItem.gameObject.SetActive(false);
        }
    }

    public override void DeActive()
    {
        base.DeActive();

        if (TargetItem)
        {
            TargetItem.gameObject.SetActive(false);
        }
    }

    public override void HandleFinish()
    {
        base.HandleFinish();
        // With no animation name, nothing is played, the label is never shown and the beaker stays
        // visible.
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool,System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName,true, ShowLabel);

            cachedGameObject.SetActive(false);
        }
    }
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        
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
        if(temp != null)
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
        // Tweens position and rotation back together over one second each; base.EndMove is not
        // called.
        cachedTransform.DOMove(originPos, 1f);
        cachedTransform.DORotateQuaternion(originQua, 1f);
    }

    private void ShowLabel()
    {
        if (!string.IsNullOrEmpty(m_LabelStr))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool,float>(ChemistryEventType.UIItemLabel, m_LabelStr, true,0f);
        }
        
    }
}
