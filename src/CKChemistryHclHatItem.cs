/*
 * Cap of the acid bottle, reusing the click base flow with two indexed colliders plus
 * m_HideBoxCollider. The first completed click plays the start animation, disables colliders 0 and
 * 1 and enables m_HideBoxCollider. An ActiveItemCloseState event for this ItemType then enables
 * collider 1, allows handling and points the arrow at it. The second completed click plays the end
 * animation, finishes the item, disables all three colliders and hides the arrow.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;

public class CKChemistryHclHatItem : CKChemistryClickBaseItem
{

    public BoxCollider m_HideBoxCollider;

    public override void OnActive()
    {
        base.OnActive();
        // Runs after base.OnActive, which enabled only collider 0, so the cap starts with just
        // that collider live.
        m_HideBoxCollider.enabled = false;
    }

 
    public override void EndClick()
    {

        // Replaces the base EndClick entirely, including its base.EndClick call, so
        // CKChemistryBaseItem's click handling does not run for the cap.
        if (hasStartClick)
        {
            //第一次点击 
            if (CurrentClickTypeClickCount == 0)
            {
                if (!string.IsNullOrEmpty(m_StartClickAnimName))
                {
                    Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_StartClickAnimName, true, null);

                    CanHandler = false;

                    m_TriigerCollider[0].enabled = false;
                    m_TriigerCollider[1].enabled = false;
                    m_HideBoxCollider.enabled = true;
                }
            }
            //第二次
            else
            {
                if (!string.IsNullOrEmpty(m_EndClickAnimName))
                {
                    Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_EndClickAnimName, true, null);

                    CanHandler = false;
                    HasFinish = true;

                    m_TriigerCollider[0].enabled = false;
                    m_TriigerCollider[1].enabled = false;
                    m_HideBoxCollider.enabled = false;

                    Singleton<EventMgr>.GetInst().EventTrigger<bool, int, Vector3>(ChemistryEventType.UIArrowTarget, false, 0, Vector3.zero);
                }
            }


            CurrentClickTypeClickCount++;
        }

        hasStartClick = false;
    }


    public override void ActiveCloseState(eChemistryItemType itemType)
    {
        

        //激活第三激活碰撞组件
        if (itemType == ItemType)
        {
            CanHandler = true;

            m_TriigerCollider[0].enabled = false;
            m_TriigerCollider[1].enabled = true;

            Singleton<EventMgr>.GetInst().EventTrigger<bool, int, Vector3>(ChemistryEventType.UIArrowTarget, true, m_ActiveArrowIndex, m_TriigerCollider[1].transform.position);
        }
    }
}
