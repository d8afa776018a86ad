/*
 * Item that jumps to a fixed pose when a drag begins and finishes when it touches a
 * CKChemistryBaseItem of TargetTriggerType. StartMove calls the base method, then overwrites
 * position with m_StartMovePos and rotation with the Euler angles in m_StartQue. Trigger exit
 * clears the finish again, and EndMove tweens the item back to its saved origin over one second.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


//放置集气瓶
public class CKChemistryConbiteThreeItem : CKChemistryBaseItem
{
    public Vector3 m_StartMovePos;

    /// <summary>
    /// Euler angles in degrees, despite being kept in a Vector3.
    /// </summary>
    public Vector3 m_StartQue;


    public override void StartMove()
    {
        base.StartMove();
        this.cachedTransform.position = m_StartMovePos;
        this.cachedTransform.rotation = Quaternion.Euler(m_StartQue.x, m_StartQue.y, m_StartQue.z);

    }
    public override void HandleFinish()
    {
        base.HandleFinish();
        // Only a non-empty animation name plays the animation and hides the item.
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName, true, null);

            cachedGameObject.SetActive(false);
        }
    }



    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);


        CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
        if (temp != null)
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
