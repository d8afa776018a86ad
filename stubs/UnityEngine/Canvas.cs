// Stand-in for UnityEngine's UI core: Canvas and CanvasGroup (their values, and whether a group
// above an object switches a flag off; no drawing), RectTransformUtility (plain math: a
// screen-space UI object's world position is its screen point; with a camera the camera's
// projection is used), and the text generator, which lays text out from an estimate of glyph
// sizes (no font: half the font size wide for Latin characters, the full size for wide ones, one
// font size per line) in the Text's local space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }

        // There is no layout pass to run.
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>
        /// True when a group on t or above (up to one that ignores its parents) has the flag off.
        /// Only enabled groups count; with activeOnly, only those on active objects.
        /// </summary>
        internal static bool AnyOff(Transform t, Func<CanvasGroup, bool> flag, bool activeOnly)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!(activeOnly ? g.isActiveAndEnabled : g.enabled)) continue;
                    if (!flag(g)) return true;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return false;
        }
    }

    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (cam == null) return new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            float depth = Vector3.Dot(rect.position - cam.transform.position, cam.transform.forward);
            return cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(rect, screenPoint, cam);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(ScreenToWorld(rect, screenPoint, cam));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            return rect.rect.Contains(local);
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_Verts;

        public TextGenerator() : this(50) { }

        public TextGenerator(int initialCapacity) { m_Verts = new List<UIVertex>((initialCapacity + 1) * 4); }

        public IList<UIVertex> verts => m_Verts;
        public int vertexCount => m_Verts.Count;

        internal static float GlyphWidth(char c) => c < 0x2E80 ? 0.5f : 1f;

        // Lays str out from the top-left of the extents, wrapping at their width when it is set;
        // every character (a line break too) gets a quad: top-left, top-right, bottom-right, bottom-left.
        static float Layout(string str, TextGenerationSettings s, List<UIVertex> verts, out float widest)
        {
            float scale = s.scaleFactor > 0 ? s.scaleFactor : 1f;
            float size = s.fontSize * scale, lineHeight = size;
            float width = s.generationExtents.x * scale;
            float left = -s.pivot.x * width, top = (1 - s.pivot.y) * s.generationExtents.y * scale;
            float x = left, y = top;
            int lines = 1;
            widest = 0;
            foreach (char c in str ?? "")
            {
                float w = c == '\n' ? 0 : GlyphWidth(c) * size;
                if (width > 0 && x + w > left + width + 1e-3f && x > left)
                {
                    x = left;
                    y -= lineHeight;
                    lines++;
                }
                if (verts != null)
                {
                    verts.Add(new UIVertex { position = new Vector3(x, y) });
                    verts.Add(new UIVertex { position = new Vector3(x + w, y) });
                    verts.Add(new UIVertex { position = new Vector3(x + w, y - size) });
                    verts.Add(new UIVertex { position = new Vector3(x, y - size) });
                }
                x += w;
                widest = Mathf.Max(widest, x - left);
                if (c == '\n')
                {
                    x = left;
                    y -= lineHeight;
                    lines++;
                }
            }
            return string.IsNullOrEmpty(str) ? 0 : lines * lineHeight;
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear();
            Layout(str, settings, m_Verts, out _);
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.generationExtents.x = 0;
            Layout(str, settings, null, out float widest);
            return widest;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings) => Layout(str, settings, null, out _);
    }
}
