/*
 * Wires a button so each click asks the shared CKEventManager to raise its KAudio event; with no
 * button assigned, or no manager instance at click time, nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CKPlayAudio : MonoBehaviour
{
    public Button m_btnPlay;

    void Start()
    {
        if (m_btnPlay != null)
        {
            m_btnPlay.onClick.AddListener(()=>{
                PlayKAudio();
            });
        }
    }

    private void PlayKAudio()
    {
        if (CKEventManager.instance != null)
        {
            CKEventManager.instance.NotifyKAudioEvent();
        }
    }
}
