/*
 * Match box finished by a single completed click: it plays m_StartClickAnimName, blocks handling
 * and disables collider 0, with no second click stage.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 火柴盒专用
/// </summary>
public class CkChemistryMatchBoxItem : CKChemistryClickBaseItem
{
    
    public override void EndClick()
    {
        // No click count is kept and base.EndClick is not called; with an empty animation name,
        // the click only clears hasStartClick.
        if (hasStartClick)
        {
                if (!string.IsNullOrEmpty(m_StartClickAnimName))
                {
                    Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_StartClickAnimName, true, null);

                    CanHandler = false;
                    HasFinish = true;

                    m_TriigerCollider[0].enabled = false;


                }
            
        }

        hasStartClick = false;
    }


}
