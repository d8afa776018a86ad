// Stand-in for DOTween's API: DOTween.To / Kill, the tween settings (ease, loops, id, auto-kill,
// OnComplete), the controls on a tween (Kill, Pause), and the shortcut
// tweens on Transform, RectTransform, CanvasGroup, Image and Text. Shortcut tweens have their
// component as target, so the controls on a component (DOPlayForward, DOPlayBackwards, DOPause,
// DORestart) reach the tweens made from it.
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(null, getter, setter, endValue, duration, Vector3.LerpUnclamped);

        /// <summary>Kills the tweens with this id or target; complete first sends them to their end.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.All)
            {
                if (!t.m_Active || !(Equals(t.m_Id, targetOrId) || ReferenceEquals(t.m_Target, targetOrId))) continue;
                if (complete) t.Complete();
                t.Kill();
                n++;
            }
            return n;
        }

        internal static int ForTarget(object target, System.Action<Tween> action)
        {
            var list = TweenManager.All.Where(t => t.m_Active && ReferenceEquals(t.m_Target, target)).ToList();
            foreach (Tween t in list) action(t);
            return list.Count;
        }
    }

    static class Lerps
    {
        internal static Vector2 Vec2(Vector2 a, Vector2 b, float t) => a + (b - a) * t;
        internal static Vector3 Snap(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        internal static Vector2 Snap(Vector2 v) => new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.m_Id = id;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.m_LoopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_Active) return;
            if (complete) t.Complete();
            t.Kill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.m_Playing = false;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, bool local, Vector3 end, float duration, bool snapping) =>
            new ValueTweener<Vector3>(t, () => local ? t.localPosition : t.position, v => { if (local) t.localPosition = v; else t.position = v; },
                end, duration, (a, b, f) => snapping ? Lerps.Snap(Vector3.LerpUnclamped(a, b, f)) : Vector3.LerpUnclamped(a, b, f));

        static Tweener MoveX(Transform t, bool local, float endX, float duration, bool snapping) =>
            new ValueTweener<float>(t, () => local ? t.localPosition.x : t.position.x, x =>
            {
                Vector3 p = local ? t.localPosition : t.position;
                p.x = x;
                if (local) t.localPosition = p;
                else t.position = p;
            }, endX, duration, (a, b, f) => snapping ? Mathf.Round(Mathf.LerpUnclamped(a, b, f)) : Mathf.LerpUnclamped(a, b, f));

        static Tweener Rotate(Transform t, bool local, Quaternion end, float duration) =>
            new ValueTweener<Quaternion>(t, () => local ? t.localRotation : t.rotation, q => { if (local) t.localRotation = q; else t.rotation = q; },
                end, duration, Quaternion.SlerpUnclamped);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, false, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, true, endValue, duration, snapping);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveX(target, false, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveX(target, true, endValue, duration, snapping);
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, false, Quaternion.Euler(endValue), duration);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, true, Quaternion.Euler(endValue), duration);
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) => Rotate(target, false, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// The randomness and snapping arguments are ignored in this stub, so each axis gets an
        /// independent random offset within strength and the position is never rounded, unlike
        /// DOTween, which uses randomness to vary the shake direction and rounds to whole values
        /// when snapping is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true) => new ShakeTweener(target, duration, strength, vibrato, fadeOut);

        public static int DOPause(this Component target) => DOTween.ForTarget(target, t => t.m_Playing = false);
        public static int DOPlayForward(this Component target) => DOTween.ForTarget(target, t => t.PlayForward());
        public static int DOPlayBackwards(this Component target) => DOTween.ForTarget(target, t => t.PlayBackwards());
        /// <summary>
        /// includeDelay is ignored, since tweens in this stub have no delay to replay.
        /// </summary>
        public static int DORestart(this Component target, bool includeDelay = true) => DOTween.ForTarget(target, t => t.Restart());
    }

    public static class ShortcutExtensions46
    {
        static Tweener Alpha(Object target, DOGetter<Color> get, DOSetter<Color> set, float endAlpha, float duration) =>
            new ValueTweener<float>(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, endAlpha, duration, Mathf.LerpUnclamped);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new ValueTweener<float>(target, () => target.alpha, a => target.alpha = a, endValue, duration, Mathf.LerpUnclamped);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this Text target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, f) => snapping ? Lerps.Snap(Lerps.Vec2(a, b, f)) : Lerps.Vec2(a, b, f));

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            new ValueTweener<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration,
                (a, b, f) => snapping ? Lerps.Snap(Lerps.Vec2(a, b, f)) : Lerps.Vec2(a, b, f));
    }
}
