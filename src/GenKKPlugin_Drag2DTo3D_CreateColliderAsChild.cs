/*
 * Logs a plugin config JSON with the plugin pair, name, taskName, and the checkBlockVisible and
 * successHide strings. It also holds "models", one row per GenDynamicColliderConf under this
 * object, inactive ones included. Each row is [n1, n2, the generator's object name, its collider
 * JSON], with n1 and n2 filled by GenKKPlugin_Utils.LocateCollidersRoot relative to this
 * transform. The output only goes to the log.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

//需要生成多个记录
//记录时，如果判断ild查找路径，要记录当前拖拽图片的版本，不要新下载一个拖拽图片，因为拖拽图片和3d模型是同步动画的
public class GenKKPlugin_Drag2DTo3D_CreateColliderAsChild : MonoBehaviour {

    public RuntimePlatform platform_;
    public string AB {
        get {
            return string.Format("all/{0}/kkplugin_drag2dto3d_createcollideraschild",
                LocalDBMgr.ToPlatformStr(platform_));
        }
    }
    public string Asset {
        get {
            return "KKPlugin_Drag2DTo3D_CreateColliderAsChild";
        }
    }
    public JsonData Plugin {
        get {
            var jd = new JsonData();
            jd.Add(AB);
            jd.Add(Asset);
            return jd;
        }
    }
    public string Name {
        get {
            //null不会导出key
            return "插件名字";
        }
    }
    public string TaskName {
        get {
            //null不会导出key
            return "任务名字";
        }
    }
    /// <summary>
    /// Both flags are strings, so the JSON carries "true" and "false" as text.
    /// </summary>
    public string CheckBlockVisible = "true";
    public string SuccessHide = "false";

    public void Gen() {
        JsonData jdRoot = new JsonData();

        jdRoot["plugin"] = Plugin;
        jdRoot["name"] = Name;
        jdRoot["taskName"] = TaskName;
        jdRoot["checkBlockVisible"] = CheckBlockVisible;
        jdRoot["successHide"] = SuccessHide;

        JsonData array = new JsonData(); //source

        // Each generator's Gen also logs its own array. The order is the component order, and
        // copies[l] matches generaters[l].
        var generaters = transform.GetComponentsInChildren<GenDynamicColliderConf>(true);
        List<JsonData> copies = new List<JsonData>();
        for (int l = 0, c = generaters.Length; l < c; l++) {
            var generater = generaters[l];
            copies.Add(generater.Gen());
        }

        for (int l = 0, c = copies.Count; l < c; l++) {
            var copy = copies[l];
            var source = generaters[l];
            //[上级序号 , 相对位置 , 模型名, 尺寸信息]

            JsonData jdRowArray = new JsonData();

            string n1 = "-1", n2 = "";
            GenKKPlugin_Utils.LocateCollidersRoot(transform, source.transform, out n1, out n2);

            // The row's third element is the bare object name, with no added prompt text.
            var n3 = string.Format("{0}", generaters[l].name); //"ModelA - 行车力道"

            jdRowArray.Add(n1);
            jdRowArray.Add(n2);
            jdRowArray.Add(n3);
            jdRowArray.Add(copy);

            array.Add(jdRowArray);
        }

        jdRoot["models"] = array;

        Debug.LogError(System.Text.RegularExpressions.Regex.Unescape(jdRoot.ToJson()));
    }
}
