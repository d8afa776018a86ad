/*
 * Item that hides the objects in m_HideGos while active, shows them again on reset, and finishes
 * when it touches a CKChemistryBaseItem of TargetTriggerType. Leaving that item clears the finish
 * and re-enables handling. HandleFinish plays m_PlayAnimName and hides the item, and EndMove
 * tweens it back to its original pose over one second.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CKChemistryConbiteTwoItem : CKChemistryBaseItem
{
    public GameObject[] m_HideGos;



    public override void OnActive()
    {
        base.OnActive();


        //行的时候啊把 需要一个隐藏的东西隐藏

        for (int i = 0; i < m_HideGos.Length; i++)
        {
            m_HideGos[i].SetActive(false);
        }
    }
    public override void OnReset()
    {
        base.OnReset();

        // DeActive is not overridden, so only OnReset brings the hidden objects back.
        for (int i = 0; i < m_HideGos.Length; i++)
        {
            m_HideGos[i].SetActive(true);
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


    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Unlike the marker-based items, the match here is a full CKChemistryBaseItem found on the
        // collider's own object.
        CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
        if(temp != null)
        {
            if(temp.ItemType == TargetTriggerType)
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
