// Stand-in for the HighlightingSystem's Highlighter component. Nothing is drawn here: it keeps the
// settings the code writes (overlay, tween) and its enabled state.
namespace HighlightingSystem
{
    public class Highlighter : UnityEngine.MonoBehaviour
    {
        public bool overlay;
        public bool tween;
    }
}
