/*
 * An item matched in two stages using TriggerItemList. While targetTriigerIdx is 0, it waits for a
 * CKChemistryBaseItem of the current TargetTriggerType and then moves to list entry 1. From then
 * on, a matching CKChemistryEmptyItem finishes it, and leaving that marker un-finishes it.
 * OnActive shows the optional TargetItem and hides every object in m_HideGos, OnReset reverses
 * both, and HandleFinish plays the animation and hides the item.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class CKChemistryConbiteOneItem : CKChemistryBaseItem
{
    /// <summary>
    /// Objects hidden while this item is active and shown again on reset; DeActive leaves them as
    /// they are.
    /// </summary>
    public GameObject[] m_HideGos;
    public CKChemistryEmptyItem TargetItem;


    public override void OnActive()
    {
        base.OnActive();

        if (TargetItem)
        {
            TargetItem.gameObject.SetActive(true);
        }
        //行的时候啊把 需要一个隐藏的东西隐藏
        for (int i = 0; i < m_HideGos.Length; i++)
        {
            m_HideGos[i].SetActive(false);
        }
    }
    public override void OnReset()
    {
        base.OnReset();

        if (TargetItem)
        {
            TargetItem.gameObject.SetActive(false);
        }

        for (int i = 0; i < m_HideGos.Length; i++)
        {
            m_HideGos[i].SetActive(true);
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

        // Stage one: a match bumps targetTriigerIdx from 0 to 1 and takes TargetTriggerType from
        // TriggerItemList[1], so the list needs at least two entries.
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

        // Leaving the first-stage item does not undo the advance; only exits in stage two clear
        // HasFinish.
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
        cachedTransform.DOMove(originPos, 1f);
        cachedTransform.DORotateQuaternion(originQua, 1f);
    }
}
