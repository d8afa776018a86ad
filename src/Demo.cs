/*
 * Makes a scene object take part in trigger-based interaction as an ITargetMove. Start makes sure
 * it has a trigger BoxCollider and a kinematic Rigidbody without gravity. The trigger callbacks
 * need these. While it is touching other objects, it tracks by name the colliders that carry
 * CColliderModel. Entering an EventCollider sends that collider's key to CKEventManager's
 * chemistry listeners. InitTarget and RestTarget save the start position and put the object back
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class Demo : MonoBehaviour, ITargetMove
{
    private bool ismove = false;
    private Rigidbody m_Rig;
    public string m_strName="";

    //初始化
    void Start ()
    {
        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            // Added as a trigger so that contacts raise OnTriggerEnter and OnTriggerExit instead
            // of physical collisions.
            BoxCollider m_BoxCollider = gameObject.AddComponent<BoxCollider>();
            m_BoxCollider.isTrigger = true;
        }

        m_Rig = gameObject.GetComponent<Rigidbody>();
        if (m_Rig == null)
        {
            m_Rig = gameObject.AddComponent<Rigidbody>();
            m_Rig.useGravity = false;
            m_Rig.isKinematic = true;
        }
    }

    private Vector3 pos = Vector3.zero;
    private Vector3 m_InitPos = Vector3.zero;

    /// <summary>
    /// Needs Start to have run first, because m_Rig is only assigned there.
    /// </summary>
    public void InitTarget()
    {
        m_InitPos = transform.position;
        m_Rig.isKinematic = false;
    }

    public void RestTarget()
    {

        // Puts the object back at the saved position only while it is still in contact with some
        // tracked collider.
        if (TriggerEnterObjects.Count > 0)
        {
            transform.position = m_InitPos;
        }
        TriggerEnterObjects = new Dictionary<string, GameObject>();
        m_Rig.isKinematic = true;
    }

    /// <summary>
    /// Keyed by collider name, so two colliders with the same name count as one contact.
    /// </summary>
    Dictionary<string, GameObject> TriggerEnterObjects = new Dictionary<string, GameObject>();

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.GetComponent<CColliderModel>() != null)
        {
            if (!TriggerEnterObjects.ContainsKey(collider.name))
            {
                TriggerEnterObjects.Add(collider.name, collider.gameObject);
            }
        }
        if(collider.gameObject.GetComponent<EventCollider>()!=null)
        {
            string key = collider.gameObject.GetComponent<EventCollider>().m_EventKey;
            // Sends the collider's m_EventKey to the chemistry listeners, such as
            // ListenEventObject.DoEvent.
            CKEventManager.instance.NotifyChemistryListener(key);
        }
        Debug.Log("OnTriggerEnter:" + collider.name);
    }
    private void OnTriggerExit(Collider collider)
    {
        // Removes by name whatever the collider's components are; names that were never tracked
        // are simply ignored.
        if (TriggerEnterObjects.ContainsKey(collider.name))
        {
            TriggerEnterObjects.Remove(collider.name);
        }
        Debug.Log("OnTriggerEixt:" + collider.name);
    }

    public void StartMove()
    {

    }

    public void EndMove()
    {

    }

    public GameObject Target()
    {
        return this.gameObject;
    }

    public string GetName()
    {
        return m_strName;
    }
}
