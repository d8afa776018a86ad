/*
 * Reports, through the callback passed to Init, when a model's mesh overlaps its target square.
 * Start adds a trigger box and a kinematic, gravity-free Rigidbody when they are missing, so Unity
 * raises trigger events for the object. Entering a square whose id equals the model id reports
 * true, and leaving any collider reports false.
 */
using System;
using UnityEngine;

public class CKModelTrigger : MonoBehaviour
{
    private Action<bool> triggerAction;

    private CKModelInfo info;
    private BoxCollider m_collider;
    void Start()
    {
        if (GetComponent<BoxCollider>() == null)
        {
            m_collider = gameObject.AddComponent<BoxCollider>();
            m_collider.isTrigger = true;
        }
        if (GetComponent<Rigidbody>() == null)
        {
            // A kinematic body without gravity lets trigger events fire without physics moving the
            // object.
            Rigidbody temp = gameObject.AddComponent<Rigidbody>();
            temp.useGravity = false;
            temp.isKinematic = true;
        }
    }

    public void Init(CKModelInfo info_, Action<bool> action_)
    {
        info = info_;
        triggerAction = action_;
    }

    public void SetBoxActive(bool isActive)
    {
        if (m_collider != null)
        {
            m_collider.enabled = isActive;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        CKModelTartgetSquare temp = other.gameObject.GetComponentInParent<CKModelTartgetSquare>();
        if (temp != null)
        {
            // Squares with other ids are ignored on enter.
            if (temp.GetId == info.m_id)
            {
                if (triggerAction != null)
                {
                    triggerAction(true);
                }
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Any collider that leaves clears the flag, not only the matching square.
        if (triggerAction != null)
        {
            triggerAction(false);
        }
    }

    void OnDestroy()
    {
        info = null;
        triggerAction = null;
    }
}
