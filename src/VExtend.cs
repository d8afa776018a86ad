/*
 * Static helpers marked for XLua: animation lookup, quaternion rotation, screen-to-rect
 * conversion, 2D overlap queries, a UI pointer check, DOTween wrappers, LitJson accessors, a
 * physics raycast with out results and a post-processing setting lookup. The tween helpers share
 * one pattern: optionally kill tweens by id, start a new tween tagged with that id, and attach the
 * completion callback only when one is given. The JSON accessors return a default when a key or
 * index is absent instead of failing on the lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;
using LitJson;
using XLua;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Events;

[LuaCallCSharp(GenFlag.No)]
public static class VExtend
{
    /// <summary>
    /// 获取动画状态
    /// </summary>
    /// <param name="anim">动画组件</param>
    /// <param name="clipName">动画名字</param>
    /// <returns>The anim state.</returns>
    public static AnimationState GetAnimState(this Animation anim, string clipName)
    {
        return anim[clipName];
    }

    /// <summary>
    /// 四元数的乘法
    /// </summary>
    /// <returns>The multiply.</returns>
    /// <param name="qua">Qua.</param>
    /// <param name="vec">Vec.</param>
    public static Vector3 Mult(this Quaternion qua, Vector3 vec)
    {
        return qua * vec;
    }

    /// <summary>
    /// Pass a null camera for a screen-space overlay canvas. The success flag is ignored, and the
    /// Vector2 result widens to a Vector3 with z = 0.
    /// </summary>
    public static Vector3 ToCanvasPoint(RectTransform rtrans, Vector2 screenPoint, Camera camera)
    {
        Vector2 localPoint = screenPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rtrans, screenPoint, camera, out localPoint);
        return localPoint;
    }

    /// <summary>
    /// The buffer holds ten, so at most ten overlaps are returned and any extra are dropped. When
    /// nothing overlaps, the result is null, not an empty array.
    /// </summary>
    public static Collider2D[] GetOverlapColliders(this Collider2D collider, ContactFilter2D filter)
    {
        Collider2D[] results = new Collider2D[10];
        int count = collider.OverlapCollider(filter, results);
        if (count > 0)
        {
            Collider2D[] colliders = new Collider2D[count];
            for (int i = 0; i < count; ++i)
            {
                colliders[i] = results[i];
            }
            return colliders;
        }

        return null;
    }

    ///   <summary>  
    ///  UI 事件穿透检测
    ///  </summary>  
    public static bool IsPointerOverGameObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        return list.Count > 0;

    }

    /// <summary>
    /// Utils.Quit runs first, then the normal cameras are switched back on, any Main object is
    /// destroyed immediately, and last the read-book end is posted for m_CurrKID.
    /// </summary>
    public static void QuitKnowledgePointStudy()
    {
        Utils.Quit();
        CGameManager.instance.ToggleAllNormalCameras(true);

        Main main = GameObject.FindObjectOfType<Main>();
        if (main)
        {
            GameObject.DestroyImmediate(main.gameObject);
        }

        Singleton<PostMgr>.GetInst().EndReadBook(CUserInfoManager.instance.m_CurrKID, null);
    }

    /// <summary>
    /// The tween id is the transform's name, so killPre kills every tween with that id, including
    /// those on other objects with the same name. DoScale and both To overloads do the same.
    /// </summary>
    public static void DoMove(this Transform trans, Vector3 pos, float sec, Ease ease, bool killPre, Action onComplete)
    {
        if (killPre)
            DOTween.Kill(trans.name);

        var tw = ShortcutExtensions.DOMove(trans, pos, sec).SetEase(ease).SetId(trans.name);
        if (onComplete != null)
        {
            tw.OnComplete(() =>
            {
                onComplete();
            });
        }
    }

    public static void DoScale(this Transform trans, Vector3 scale, float sec, Ease ease, bool killPre, Action onComplete)
    {
        if (killPre)
            DOTween.Kill(trans.name);

        var tw = ShortcutExtensions.DOScale(trans, scale, sec).SetEase(ease).SetId(trans.name);
        if (onComplete != null)
        {
            tw.OnComplete(() =>
            {
                onComplete();
            });
        }
    }
    /// <summary>
    /// The getter always returns begin, so the tween runs from begin to end and passes each
    /// interpolated value to mid; trans supplies only the id. With begin (0,0,0), end (2,0,0), sec
    /// 1 and linear ease, mid gets about (1,0,0) at half a second.
    /// </summary>
    public static void To(this Transform trans, Vector3 begin, Action<Vector3> mid, Vector3 end, float sec, Ease ease, bool killPre, Action onComplete)
    {
        if (killPre)
            DOTween.Kill(trans.name);

        var tw = DOTween.To(() => { return begin; }, x => { mid(x); }, end, sec).SetId(trans.name).SetEase(ease);
        if (onComplete != null)
        {
            tw.OnComplete(() =>
            {
                onComplete();
            });
        }
    }


    public static void To(this Transform trans, float begin, Action<float> mid, float end, float sec, Ease ease, bool killPre, Action onComplete, bool loop = false, LoopType loopType = LoopType.Restart)
    {
        if (killPre)
            DOTween.Kill(trans.name);

        var tw = DOTween.To(() => { return begin; }, x => { mid(x); }, end, sec).SetId(trans.name).SetEase(ease);
        if (onComplete != null)
        {
            tw.OnComplete(() =>
            {
                onComplete();
            });
        }

        
        // A loop count of -1 repeats forever, and DOTween never completes such a tween, so
        // onComplete does not fire when loop is true.
        if(loop)
        {
            tw.SetLoops(-1, loopType);
        }
    }

    /// <summary>
    /// Same as the float To overload, but the caller supplies the id, so no transform is needed.
    /// </summary>
    public static void DoTweenFloat(float begin, Action<float> mid, float end, float sec, Ease ease, string id, bool killPre, Action onComplete)
    {
        if (killPre)
            DOTween.Kill(id);

        var tw = DOTween.To(() => { return begin; }, x => { mid(x); }, end, sec).SetId(id).SetEase(ease);
        if (onComplete != null)
        {
            tw.OnComplete(() =>
            {
                onComplete();
            });
        }
    }

    //----------------------------------------------
    // JsonData的扩展方法
    public static T JGetRef<T>(this JsonData jo, string key, T defaultValue = null) where T : class
    {
        T newValue = defaultValue;

        System.Collections.IDictionary dic = jo as System.Collections.IDictionary;
        // Stored values are JsonData, so the as-cast returns the value only when T fits that type
        // and null otherwise; a present key never falls back to defaultValue.
        if (dic.Contains(key))
        {
            return dic[key] as T;
        }

        return newValue;
    }

    public static T JGetRef<T>(this JsonData jo, int index, T defaultValue = null) where T : class
    {
        T newValue = defaultValue;
        int count = jo.Count;
        // Negative or too-large indexes return defaultValue.
        if (index >= 0 && index < count)
        {
            return jo[index] as T;
        }

        return newValue;
    }

    public static string JGetString(this JsonData jo, string key)
    {
        string newValue = null;

        System.Collections.IDictionary dic = jo as System.Collections.IDictionary;
        if (dic.Contains(key))
        {
            // The explicit cast needs a JSON string and throws InvalidCastException for other
            // kinds; a missing key gives null.
            return (string)jo[key];
        }

        return newValue;
    }
    public static string JGetString(this JsonData jo, int index)
    {
        string newValue = null;

        int count = jo.Count;
        if (index >= 0 && index < count)
        {
            return (string)jo[index];
        }

        return newValue;
    }

    public static JsonData ToJsonData(this string jstr)
    {
        return JsonMapper.ToObject(jstr);
    }

    public static int JGetInt(this JsonData jo, string key, int defaultValue = 0)
    {
        int newValue = defaultValue;

        System.Collections.IDictionary dic = jo as System.Collections.IDictionary;
        if (dic.Contains(key))
        {
            // The cast needs a value stored as an int; a long or double throws rather than
            // converting, unlike JGetFloat.
            return (int)jo[key];
        }

        return newValue;
    }

    public static float JGetFloat(this JsonData jo, string key, float defaultValue = 0f)
    {
        float newValue = defaultValue;

        System.Collections.IDictionary dic = jo as System.Collections.IDictionary;
        if (dic.Contains(key))
        {
            // A double is read as a double; any other number is read as a long, then widened to
            // float, so 3 becomes 3f.
            JsonData val = jo[key];
            newValue = val.IsDouble ? (float)(double)val : (float)(long)val;
            return newValue;
        }

        return newValue;
    }

    public static int JGetInt(this JsonData jo, int index, int defaultValue = 0)
    {
        int newValue = defaultValue;

        int count = jo.Count;
        if (index >= 0 && index < count)
        {
            return (int)jo[index];
        }

        return newValue;
    }

    public static float JGetFloat(this JsonData jo, int index, float defaultValue = 0f)
    {
        float newValue = defaultValue;

        int count = jo.Count;
        if (index >= 0 && index < count)
        {
            JsonData val = jo[index];
            newValue = val.IsDouble ? (float)(double)val : (float)(long)val;
            return newValue;
        }

        return newValue;
    }

    public static void Raycast(Vector3 origin, Vector3 dir, float dist, int mask, out bool ok, out RaycastHit hit)
    {
        // An out parameter must be assigned, so hit starts as a default value, which
        // Physics.Raycast overwrites.
        hit = new RaycastHit();
        ok = Physics.Raycast(origin, dir, out hit, dist, mask);
    }

    public static PostProcessEffectSettings GetPostProcessingVolumeSetting(this PostProcessProfile profile, string type)
    {
        // Names must match exactly, including case; any other string returns null.
        if (type == "Bloom")
            return profile.GetSetting<Bloom>();
        if (type == "Vignette")
            return profile.GetSetting<Vignette>();
        //镜头畸变
        if (type == "LensDistortion")
            return profile.GetSetting<LensDistortion>();
        //胶片颗粒
        if (type == "Grain")
            return profile.GetSetting<Grain>();
        //调色
        if (type == "ColorGrading")
            return profile.GetSetting<ColorGrading>();
        //自动曝光
        if (type == "AutoExposure")
            return profile.GetSetting<AutoExposure>();
        //色差
        if (type == "ChromaticAberration")
            return profile.GetSetting<ChromaticAberration>();
        //动态模糊
        if (type == "MotionBlur")
            return profile.GetSetting<MotionBlur>();
        //环境光遮蔽
        if (type == "AmbientOcclusion")
            return profile.GetSetting<AmbientOcclusion>();
        //景深
        if (type == "DepthOfField")
            return profile.GetSetting<DepthOfField>();
        return null;
    }

    /// <summary>
    /// Removes only a listener equal to lsn, meaning the same method and target; other listeners
    /// stay.
    /// </summary>
    public static void RemoveListener_ButtonClick(Button button, UnityAction lsn)
    {
        button.onClick.RemoveListener(lsn);
    }
}
