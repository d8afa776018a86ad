/*
 * Builds and logs the JSON configuration of a model-display plugin. Gen writes fixed plugin
 * metadata, the task color as 0..255 channels and the asset name as "singletonID". It then adds
 * one four-element entry per GenDynamicColliderConf found under this object: child index, path, a
 * prompt built from its name, and its collider tree.
 */
using System.Text.RegularExpressions;
using LitJson;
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


public class GenKKPlugin_ShowKKModel : MonoBehaviour 
{
    public RuntimePlatform platform_;

    public string AB 
    {
        get 
        {
            return string.Format("all/{0}/kkplugin_showkkmodel", LocalDBMgr.ToPlatformStr(platform_));
        }
    }

    public string Asset
    {
        get
        {
            return string.Format("KKPlugin_ShowKKModel");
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

    public string TaskName
    {
        get
        {
            return "任务名字";
        }
    }

    /// <summary>
    /// Exported through ToJArray, so the default white becomes [255, 255, 255, 255].
    /// </summary>
    public Color taskColor_ = Color.white;

    public void Gen() 
    {

        JsonData jdata = new JsonData();
        jdata["plugin"] = Plugin;
        jdata["name"] = Name;
        jdata["taskName"] = TaskName;
        jdata["taskColor"] = ToJArray(taskColor_);
        // These flags are strings, not JSON booleans.
        jdata["auto"] = "true";
        jdata["selfDestroy"] = "true";
        // Reuses the Asset name, so the ID is "KKPlugin_ShowKKModel".
        jdata["singletonID"] = Asset;

        JsonData model_datas = new JsonData();

        // Inactive children are included; entries follow the array order.
        GenDynamicColliderConf[] gen_confs = transform.GetComponentsInChildren<GenDynamicColliderConf>(true);
        List<JsonData> tree_datas = new List<JsonData>();
        for (int i = 0, max = gen_confs.Length; i < max; i++) 
        {
            GenDynamicColliderConf conf = gen_confs[i];
            tree_datas.Add(conf.Gen());
        }

        for (int i = 0, max = tree_datas.Count; i < max; i++) 
        {
            JsonData tree_data = tree_datas[i];
            // gen_confs and tree_datas share indices because tree_datas was filled from gen_confs
            // in order.
            GenDynamicColliderConf gen_conf = gen_confs[i];

            JsonData model_data = new JsonData();

            string _childIndex = "-1";
            string _childChildPath = "";
            GenKKPlugin_Utils.LocateCollidersRoot(transform, gen_conf.transform, out _childIndex, out _childChildPath);
            // The prompt embeds the name of the configuration's GameObject.
            string _desc = string.Format("找到 {0} 并点击", gen_confs[i].name);
            
            model_data.Add(_childIndex);
            model_data.Add(_childChildPath);
            model_data.Add(_desc);
            model_data.Add(tree_data);

            model_datas.Add(model_data);
        }
        jdata["models"] = model_datas;
        Debug.LogError(Regex.Unescape(jdata.ToJson()));
    }


    /// <summary>
    /// Identical to GenKKPlugin_Observation.ToJArray: each channel times 255, rounded to three
    /// decimals.
    /// </summary>
    public static JsonData ToJArray(Color _color)
    {
        JsonData jdata = new JsonData();
        jdata.Add(double.Parse((_color.r * 255f).ToString("F3")));
        jdata.Add(double.Parse((_color.g * 255f).ToString("F3")));
        jdata.Add(double.Parse((_color.b * 255f).ToString("F3")));
        jdata.Add(double.Parse((_color.a * 255f).ToString("F3")));
        return jdata;
    }
}
