// Stand-in for UnityEngine.UI.Text: the string and its font size are kept; sizes (the
// generator's character quads) are estimated by UnityEngine.TextGenerator from the string and the
// font size, since no font is loaded.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;
        TextGenerator m_Generator;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        public float pixelsPerUnit
        {
            get
            {
                Canvas c = canvas;
                return c == null || c.scaleFactor <= 0 ? 1f : c.scaleFactor;
            }
        }

        /// <summary>The generator laid out with the current text in the current rect.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                m_Generator ??= new TextGenerator(m_Text.Length);
                m_Generator.Populate(m_Text, GetGenerationSettings(rectTransform != null ? rectTransform.rect.size : Vector2.zero));
                return m_Generator;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            fontSize = m_FontSize,
            scaleFactor = pixelsPerUnit,
            generationExtents = extents,
            pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
        };
    }
}
