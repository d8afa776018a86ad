// Stand-in for UnityEngine.UI's layout components: no layout runs here, so the layout groups and
// fitters only keep their values and LayoutRebuilder does nothing. CanvasScaler sets its Canvas's
// scaleFactor from the screen size as the engine does (constant pixel size, or scale with the
// screen size matching width or height by matchWidthOrHeight on a log scale).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
    }

    public class ContentSizeFitter : UIBehaviour { }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }

        protected override void OnEnable() => Handle();

        protected virtual void Update() => Handle();

        void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace) return;
            if (uiScaleMode == ScaleMode.ConstantPixelSize || referenceResolution.x <= 0 || referenceResolution.y <= 0)
            {
                canvas.scaleFactor = scaleFactor;
                return;
            }
            float logWidth = (float)System.Math.Log(Screen.width / referenceResolution.x, 2);
            float logHeight = (float)System.Math.Log(Screen.height / referenceResolution.y, 2);
            canvas.scaleFactor = Mathf.Pow(2, Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight));
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
