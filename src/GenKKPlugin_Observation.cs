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


public class GenKKPlugin_Observation : MonoBehaviour 
{
    public RuntimePlatform platform_;

    public string AB
    {
        get
        {
            // The bundle path follows platform_ through LocalDBMgr.ToPlatformStr.
            return string.Format("all/{0}/kkplugin_observation", LocalDBMgr.ToPlatformStr(platform_));
        }
    }

    public string Asset
    {
        get
        {
            return string.Format("KKPlugin_Observation");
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
            return "";
        }
    }


    public void Gen()
    {

        JsonData jdata = new JsonData();
        jdata["plugin"] = Plugin;
        jdata["name"] = Name;
        jdata["taskName"] = TaskName;
        // Booleans are written as strings, "true" rather than JSON true.
        jdata["auto"] = "true";

        JsonData onInitData = new JsonData();
        // SetJsonType makes this value an empty array, so "onInit" is emitted as [] even though
        // nothing is added.
        onInitData.SetJsonType(JsonType.Array);
        jdata["onInit"] = onInitData;

        JsonData onClearData = new JsonData();
        onClearData.SetJsonType(JsonType.Array);
        jdata["onClear"] = onClearData;


        JsonData model_datas = new JsonData();

        // Includes inactive children; the order of gen_confs decides the order of "models" and
        // pairs with tree_datas by index.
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
            GenDynamicColliderConf gen_conf = gen_confs[i];

            JsonData model_data = new JsonData();

            string _childIndex = "-1";
            string _childChildPath = "";
            GenKKPlugin_Utils.LocateCollidersRoot(transform, gen_conf.transform, out _childIndex, out _childChildPath);
            // Here the description is just the configuration's GameObject name.
            string _desc = string.Format("{0}", gen_confs[i].name);
            
            // Entry layout by position: child index, path, description, collider tree, empty
            // argument array, modifier object.
            model_data.Add(_childIndex);
            model_data.Add(_childChildPath);
            model_data.Add(_desc);
            model_data.Add(tree_data);

            JsonData onStayArgsData = new JsonData();
            onStayArgsData.SetJsonType(JsonType.Array);
            model_data.Add(onStayArgsData);

            JsonData onStayModifData = new JsonData();
            onStayModifData.SetJsonType(JsonType.Object);
            // Written as 0 after three-decimal rounding; every entry carries this key.
            onStayModifData["observeDist"] = ToDouble3(0);
            model_data.Add(onStayModifData);

            model_datas.Add(model_data);
        }
        jdata["models"] = model_datas;
        Debug.LogError(Regex.Unescape(jdata.ToJson()));
    }


    /// <summary>
    /// Maps 0..1 channels to 0..255, e.g. (0.5, 1, 0, 1) gives [127.5, 255, 0, 255].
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


    public static double ToDouble3(float val)
    {
        // Rounds through "F3" formatting, e.g. 1.23456 gives 1.235.
        return double.Parse(val.ToString("F3"));
    }
}
