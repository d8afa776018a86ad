/*
 * One ListenEventManager is held in a static field, so every EventManager shares it.
 * getSyncListenEventManager recreates it if it is null, instance points at the first EventManager
 * awakened, and Update calls UpdateAction(-1) on it every frame.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    static ListenEventManager _listenEventManager = new ListenEventManager();

    public static EventManager instance;

    public ListenEventManager getSyncListenEventManager
    {
        get
        {
            if (_listenEventManager == null)
            {
                _listenEventManager = new ListenEventManager();
            }
            return _listenEventManager;
        }
    }

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    private void Update()
    {
        _listenEventManager.UpdateAction(-1);

    }
}
