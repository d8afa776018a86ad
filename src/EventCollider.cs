/*
 * Holds the key that Demo sends to the chemistry listeners when it enters this object's trigger.
 */
using UnityEngine;

public class EventCollider : MonoBehaviour
{
    public string m_EventKey = "";
}
