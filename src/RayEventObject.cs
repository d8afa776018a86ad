/*
 * Fires a queue of chemistry event keys one at a time. Each RayEvent call sends the head key to
 * CKEventManager and removes it, so every key is sent once, in list order. Start gives the object
 * a trigger BoxCollider if it has none.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayEventObject : MonoBehaviour
{
    private void Start()
    {
        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            BoxCollider m_BoxCollider = gameObject.AddComponent<BoxCollider>();
            m_BoxCollider.isTrigger = true;
        }
    }

    public List<string> m_EventKeys = new List<string>();

    public void RayEvent()
    {
        // Once the queue is empty, further calls do nothing.
        if (m_EventKeys.Count <= 0)
        {
            return;
        }

        CKEventManager.instance.NotifyChemistryListener(m_EventKeys[0]);
        m_EventKeys.Remove(m_EventKeys[0]);
    }
}
