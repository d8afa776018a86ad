using System;
using UnityEngine;

/// <summary>
/// The lesson's event hub. Lesson objects subscribe to K events (a step id: each button, slider,
/// model click or label raises one, and CKnowledgeManager shows and hides its targets for it), to
/// the replay-audio event and to the chemistry trigger keys. Playback state between the progress
/// bar, the sport controller and the animated models goes over its own int-keyed bus,
/// getSyncListenEventManager (ids in SyncListenEventType). Like EventManager it is a scene
/// component whose first instance becomes <see cref="instance"/> in Awake.
/// </summary>
public class CKEventManager : MonoBehaviour
{
    public static CKEventManager instance;

    private EventMgr m_SyncListenEventManager = new EventMgr();

    private Action<int> m_KEvent;
    private Action m_KAudioEvent;
    private Action<string> m_ChemistryEvent;

    /// <summary>
    /// The lesson's own playback bus, apart from the app-wide Singleton&lt;EventMgr&gt;.
    /// </summary>
    public EventMgr getSyncListenEventManager
    {
        get { return m_SyncListenEventManager; }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void AddKEvent(Action<int> handler)
    {
        m_KEvent += handler;
    }

    public void RemoveKEvent(Action<int> handler)
    {
        m_KEvent -= handler;
    }

    /// <summary>
    /// Raises K event <paramref name="id"/> to every subscriber, in the order they subscribed.
    /// </summary>
    public void NotifyKListener(int id)
    {
        if (m_KEvent != null)
        {
            m_KEvent(id);
        }
    }

    public void AddKAudioEvent(Action handler)
    {
        m_KAudioEvent += handler;
    }

    public void RemoveKAudioEvent(Action handler)
    {
        m_KAudioEvent -= handler;
    }

    /// <summary>
    /// Asks the lesson's manually played clips to play again (the play-audio button).
    /// </summary>
    public void NotifyKAudioEvent()
    {
        if (m_KAudioEvent != null)
        {
            m_KAudioEvent();
        }
    }

    public void AddChemistryEvent(Action<string> handler)
    {
        m_ChemistryEvent += handler;
    }

    /// <summary>
    /// Passes a chemistry trigger key (an EventCollider or ray key) to the experiment objects.
    /// </summary>
    public void NotifyChemistryListener(string key)
    {
        if (m_ChemistryEvent != null)
        {
            m_ChemistryEvent(key);
        }
    }
}
