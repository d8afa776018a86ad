// Stand-ins for the two ZFBrowser demo classes that the demo scripts in src/ZenFulcrum call:
// the player's coin count (PlayerInventory) and the demo's HUD (HUDManager: pause, and the
// "browse" level, which is a scene and so only logged here).
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class PlayerInventory : MonoBehaviour
    {
        public int coinCount;

        public void AddCoin() => coinCount++;
    }

    public class HUDManager : MonoBehaviour
    {
        public static HUDManager Instance { get; private set; }

        public bool paused;

        void Awake() => Instance = this;

        void OnDestroy()
        {
            if (ReferenceEquals(Instance, this)) Instance = null;
        }

        public void Pause()
        {
            paused = true;
            Time.timeScale = 0;
        }

        public void LoadBrowseLevel(bool force) => Debug.Log("HUDManager: load the browse level" + (force ? " (forced)" : ""));
    }
}
