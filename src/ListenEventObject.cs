/*
 * Plays animation clips in response to chemistry events, in a fixed order. m_EventIDs and
 * m_AnimationClicpName are paired by index. Only the event at the head of the list is accepted,
 * and each accepted event plays its clip once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListenEventObject : MonoBehaviour
{
    public List<string> m_EventIDs = new List<string>();
    public List<string> m_AnimationClicpName = new List<string>();

    private Animation m_Animation;

    public Dictionary<string, string> m_TriggerAnimation = new Dictionary<string, string>();

    void Start ()
    {
        // The pairs are built only when both lists have the same non-zero length. A duplicate id
        // makes Dictionary.Add throw.
        if (m_EventIDs.Count>0&&m_EventIDs.Count==m_AnimationClicpName.Count)
        {
            for(int i=0,length= m_EventIDs.Count;i < length;i++)
            {
                m_TriggerAnimation.Add(m_EventIDs[i],m_AnimationClicpName[i]);
            }
        }

        if (m_Animation == null && gameObject.GetComponent<Animation>()!=null)
        {
            m_Animation = gameObject.GetComponent<Animation>();
        }

        CKEventManager.instance.AddChemistryEvent(DoEvent);
    }

    public void DoEvent(string key)
    {
        if (m_EventIDs.Count <= 0)
        {
            return;
        }

        // Keys that arrive out of order are ignored. For example, with ids ["a","b"], an event "b"
        // does nothing, then "a" plays a's clip and "b" becomes the next one accepted.
        if (m_EventIDs[0] == key)
        {
            m_EventIDs.Remove(m_EventIDs[0]);
        }
        else
        {
            return;
        }

        if (m_TriggerAnimation.ContainsKey(key) && m_Animation!=null)
        {
            m_Animation.Play(m_TriggerAnimation[key]);
            // Removed after playing, so a clip plays at most once.
            m_TriggerAnimation.Remove(key);
        }
        if (m_TriggerAnimation.Count < 0)
        {
            this.enabled = false;
        }
    }
}
