/*
 * Builds a JSON configuration for a line-drawing plugin from the scene and writes it to the Unity
 * console as an error log. Gen collects every GenDynamicColliderConf under this object and turns
 * each into JSON through conf.Gen(). It pairs each result with the location that
 * GenKKPlugin_Utils.LocateCollidersRoot finds, plus the shared color and width. The resulting
 * object holds "plugin", "name", "drawPointZ" and a "models" array with one six-element entry per
 * collider configuration.
 */
using LitJson;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GenUtils;
using GenBasic;
using FlowCanvas;
using ParadoxNotion;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.DialogueTrees;
using NodeCanvas.StateMachines;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;


public class GenKKPlugin_DrawLine : MonoBehaviour 
{
    public RuntimePlatform platform_;

    public string AB
    {
        get
        {
            // LocalDBMgr.ToPlatformStr supplies the platform segment, so the bundle path changes
            // with platform_.
            return string.Format("all/{0}/kkplugin_drawline", LocalDBMgr.ToPlatformStr(platform_));
        }
    }

    public string Asset
    {
        get
        {
            return string.Format("KKPlugin_DrawLine");
        }
    }

    public JsonData Plugin
    {
        get
        {
            JsonData jdata = new JsonData();
            jdata.Add(AB);
            jdata.Add(Asset);
            return jdata;
        }
    }

    public string Name
    {
        get
        {
            return "插件名字";
        }
    }

    public double DrawPointZ
    {
        get
        {
            // Sits 0.1 below this object's local z, rounded to three decimals: a local z of 2
            // gives 1.9.
            return double.Parse((transform.localPosition.z - 0.1f).ToString("F3"));
        }
    }

    public JsonData DrawColor
    {
        get
        {
			// Channels are scaled from 0..1 to 0..255 and rounded to three decimals, so the
			// default red color_ yields [255, 0, 0, 255].
			JsonData jdata = new JsonData();
			jdata.Add(double.Parse((color_.r*255f).ToString("F3")));
			jdata.Add(double.Parse((color_.g*255f).ToString("F3")));
			jdata.Add(double.Parse((color_.b*255f).ToString("F3")));
			jdata.Add(double.Parse((color_.a*255f).ToString("F3")));
			return jdata;
        }
    }

    public double DrawWidth
    {
        get
        {
            return double.Parse(width_.ToString("F3"));
        }
    }


    public Color color_ = new Color(1,0,0,1);
    public float width_ = 0.05f;

    public void Gen()
    {
        JsonData jdata = new JsonData();
        jdata["plugin"] = Plugin;
        jdata["name"] = Name;
        jdata["drawPointZ"] = DrawPointZ;

        JsonData model_datas = new JsonData();

        // Passing true includes inactive children; the order of this array fixes the order of
        // "models".
        GenDynamicColliderConf[] gen_confs = transform.GetComponentsInChildren<GenDynamicColliderConf>(true);
        List<JsonData> tree_datas = new List<JsonData>();
        for (int i = 0, max = gen_confs.Length; i < max; i++) 
        {
            GenDynamicColliderConf conf = gen_confs[i];
            tree_datas.Add(conf.Gen());
        }


        JsonData jcolor = DrawColor;
        double dd = DrawWidth;
        // tree_datas was filled in the same order as gen_confs, so index i refers to the same
        // configuration in both lists.
        for (int i = 0, max = tree_datas.Count; i < max; i++) 
        {
            JsonData tree_data = tree_datas[i];
            GenDynamicColliderConf gen_conf = gen_confs[i];

            JsonData model_data = new JsonData();

            string _childIndex = "-1";
            string _childChildPath = "";
            // gen_conf must lie below a child of a node named "models"; see LocateCollidersRoot
            // for how the index and path are formed.
            GenKKPlugin_Utils.LocateCollidersRoot(transform, gen_conf.transform, out _childIndex, out _childChildPath);
            string _desc = string.Format("按住笔刷 画出 {0} 的线段", gen_confs[i].name);
            
            // Entry layout, by position: child index, path below it, description, collider tree,
            // color, width.
            model_data.Add(_childIndex);
            model_data.Add(_childChildPath);
            model_data.Add(_desc);
            model_data.Add(tree_data);

            // The color and width are computed once before the loop, and the same values go into
            // every entry.
            model_data.Add(jcolor);
            model_data.Add(dd);

            model_datas.Add(model_data);
        }
        jdata["models"] = model_datas;
        Debug.LogError(Regex.Unescape(jdata.ToJson()));
    }
}
