// Stand-in for the Post-processing Stack v2 profile and its effect settings
// (UnityEngine.Rendering.PostProcessing), as src/VExtend.cs reads them. Nothing is drawn here: a
// profile keeps its list of effect settings, and GetSetting finds one by type.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : Object
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
                if (s is T t) return t;
            return null;
        }
    }

    public class PostProcessEffectSettings : Object
    {
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings { }
    public sealed class AutoExposure : PostProcessEffectSettings { }
    public sealed class Bloom : PostProcessEffectSettings { }
    public sealed class ChromaticAberration : PostProcessEffectSettings { }
    public sealed class ColorGrading : PostProcessEffectSettings { }
    public sealed class DepthOfField : PostProcessEffectSettings { }
    public sealed class Grain : PostProcessEffectSettings { }
    public sealed class LensDistortion : PostProcessEffectSettings { }
    public sealed class MotionBlur : PostProcessEffectSettings { }
    public sealed class Vignette : PostProcessEffectSettings { }
}
