/*
 * Base for items worked in two clicks, driven by three trigger colliders. OnActive enables only
 * collider 0. The first completed click plays m_StartClickAnimName and switches to collider 1 with
 * handling blocked. It stays there until an ActiveItemCloseState event naming this ItemType
 * enables collider 2, allows handling and points the UI arrow at it. The second completed click
 * plays m_EndClickAnimName, finishes the item, disables all colliders and hides the arrow; the
 * event listener is added in Init and removed in OnDestroy.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
/// <summary>
///  取固体粉末状药品专用
/// </summary>


public class CKChemistryClickBaseItem : CKChemistryBaseItem
{
    public string m_StartClickAnimName;

    public string m_EndClickAnimName;

    /// <summary>
    /// Expected to hold at least three colliders, since EndClick and ActiveCloseState index 0 to 2
    /// directly.
    /// </summary>
    public BoxCollider[] m_TriigerCollider;

    public int m_ActiveArrowIndex;

    protected int ClickTypeClickCount = 2; //点击有几种形态

    protected bool hasStartClick = false;

    /// <summary>
    /// Completed clicks since OnActive; 0 selects the start branch of EndClick, and any higher
    /// value selects the end branch.
    /// </summary>
    protected int CurrentClickTypeClickCount = 0;


    protected override void Init()
    {
        base.Init();
        Singleton<EventMgr>.GetInst().AddEventListener<eChemistryItemType>(ChemistryEventType.ActiveItemCloseState , ActiveCloseState);
    }

    public override void OnActive()
    {
        base.OnActive();
        hasStartClick = false;
        CurrentClickTypeClickCount = 0;

        //激活第一激活碰撞组件
        for (int i = 0; i < m_TriigerCollider.Length; i++)
        {
            if(i == 0)
            {
                m_TriigerCollider[i].enabled = true;
            }
            else
            {
                m_TriigerCollider[i].enabled = false;
            }
        }
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<EventMgr>.GetInst().RemoveEventListener<eChemistryItemType>(ChemistryEventType.ActiveItemCloseState, ActiveCloseState);
    }

    public override void HandleFinish()
    {
        base.HandleFinish();

    }

    public override void StartClick()
    {
        base.StartClick();
        hasStartClick = true;
    }


    public override void EndClick()
    {
        base.EndClick();

        // A click counts only if StartClick came first; hasStartClick is cleared at the end either
        // way, so a release without a press does nothing.
        if (hasStartClick)
        {
            if (CurrentClickTypeClickCount == 0)
            {
                if (!string.IsNullOrEmpty(m_StartClickAnimName))
                {
                    Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_StartClickAnimName, true, null);

                    CanHandler = false;

                    m_TriigerCollider[0].enabled = false;
                    m_TriigerCollider[1].enabled = true;
                    m_TriigerCollider[2].enabled = false;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(m_EndClickAnimName))
                {
                    Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_EndClickAnimName, true, null);

                    CanHandler = false;
                    HasFinish = true;

                    m_TriigerCollider[0].enabled = false;
                    m_TriigerCollider[1].enabled = false;
                    m_TriigerCollider[2].enabled = false;

                    Singleton<EventMgr>.GetInst().EventTrigger<bool, int,Vector3>(ChemistryEventType.UIArrowTarget, false, 0, Vector3.zero);
                }
            }


            // Counts even when the animation name is empty: with no start name, the first click
            // changes no collider but still moves the next click to the end branch.
            CurrentClickTypeClickCount++;
        }

        hasStartClick = false;
    }


    public virtual void ActiveCloseState(eChemistryItemType itemType)
    {
        //激活第三激活碰撞组件
        if(itemType == ItemType)
        {
            CanHandler = true;

            m_TriigerCollider[0].enabled = false;
            m_TriigerCollider[1].enabled = false;
            m_TriigerCollider[2].enabled = true;

            Singleton<EventMgr>.GetInst().EventTrigger<bool, int, Vector3>(ChemistryEventType.UIArrowTarget, true, m_ActiveArrowIndex, m_TriigerCollider[2].transform.position);
        }
    }
}
