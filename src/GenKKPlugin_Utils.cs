/*
 * Shared helpers for the plugin generators: they locate a collider configuration inside a "models"
 * hierarchy and turn transforms into JSON number arrays rounded to three decimals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using LitJson;


public class GenKKPlugin_Utils 
{
    /// <summary>
    /// Walks up from transGen to the ancestor p whose parent is named "models", and sets childIndex
    /// to p's one-based sibling index; childChildPath joins the names from below p down to transGen
    /// with "/". Example: with models/[A, B], transGen at models/B/body/hit yields "2" and
    /// "body/hit", and if transGen is B itself the path is empty. When p is named "__mult",
    /// childIndex becomes "2/k", where k is transModel's one-based sibling index, and the path is
    /// measured from transModel, which must then be an ancestor of transGen.
    /// </summary>
    public static void LocateCollidersRoot(Transform transModel, Transform transGen, out string childIndex, out string childChildPath) 
    {

        childIndex = "-1";
        childChildPath = "";




        Transform p = transGen;
        // An ancestor whose parent is named "models" must exist; otherwise p.parent eventually
        // becomes null and reading its name throws.
        while (p.parent.name != "models") 
        {
            p = p.parent;
        }
        childIndex = (p.GetSiblingIndex() + 1).ToString();
        if (p.name == "__mult") 
        {
            string th = (transModel.GetSiblingIndex() + 1).ToString();
            childIndex = string.Format("{0}/{1}", childIndex, th);
            p = transModel;
        }


        List<string> _childChildPath = new List<string>();

        Transform pc = transGen;
        while (pc != p) 
        {
            _childChildPath.Add(pc.name);
            pc = pc.parent;
        }

        // Names were collected bottom-up, so they are read back from the end to give a top-down
        // path with no trailing slash.
        for (int i = 0, max = _childChildPath.Count; i < max ; i++) 
        {
            string par = _childChildPath[max - i - 1];
            if (i < max - 1)
            {
                childChildPath += string.Format("{0}/",par);
            }
            else 
            {
                childChildPath += par;
            }
        }

    }

    public static JsonData ToLocalTrans(Transform trans)
    {
        JsonData jdata = new JsonData();
        JsonData jlocalPos = new JsonData();
        jlocalPos.Add(double.Parse(trans.localPosition.x.ToString("F3")));
        jlocalPos.Add(double.Parse(trans.localPosition.y.ToString("F3")));
        jlocalPos.Add(double.Parse(trans.localPosition.z.ToString("F3")));

        JsonData jlocalRoat = new JsonData();
        jlocalRoat.Add(double.Parse(trans.localEulerAngles.x.ToString("F3")));
        jlocalRoat.Add(double.Parse(trans.localEulerAngles.y.ToString("F3")));
        jlocalRoat.Add(double.Parse(trans.localEulerAngles.z.ToString("F3")));

        JsonData jlocalScale = new JsonData();
        jlocalScale.Add(double.Parse(trans.localScale.x.ToString("F3")));
        jlocalScale.Add(double.Parse(trans.localScale.y.ToString("F3")));
        jlocalScale.Add(double.Parse(trans.localScale.z.ToString("F3")));

        jdata.Add(jlocalPos);
        jdata.Add(jlocalRoat);
        jdata.Add(jlocalScale);
        return jdata;
    }

    /// <summary>
    /// Five numbers: local x, y and z, then sizeDelta width and height.
    /// </summary>
    public static JsonData ToPosSize(RectTransform rtrans)
    {
        JsonData jdata = new JsonData();

        jdata.Add(double.Parse(rtrans.localPosition.x.ToString("F3")));
        jdata.Add(double.Parse(rtrans.localPosition.y.ToString("F3")));
        jdata.Add(double.Parse(rtrans.localPosition.z.ToString("F3")));
        jdata.Add(double.Parse(rtrans.sizeDelta.x.ToString("F3")));
        jdata.Add(double.Parse(rtrans.sizeDelta.y.ToString("F3")));
        return jdata;
    }

    /// <summary>
    /// Appends localScale.x as a sixth number.
    /// </summary>
    public static JsonData ToPosSizeDir(RectTransform rtrans)
    {
        JsonData jdata = ToPosSize(rtrans);
        jdata.Add(double.Parse(rtrans.localScale.x.ToString("F3")));
        return jdata;
    }


    public enum EEvent 
    {
        /// <summary>
        /// CreateABObj takes the value 0, following None.
        /// </summary>
        None = -1,
        CreateABObj,
    }

}
