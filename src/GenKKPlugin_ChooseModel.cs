/*
 * Logs a plugin config JSON containing the plugin pair [bundle path, asset name], a name, and
 * "models". Each model row comes from one GenDynamicColliderConf under this object, inactive ones
 * included. A row is [n1, n2, prompt text, collider data], where n1 and n2 come from
 * GenKKPlugin_Utils.LocateCollidersRoot relative to this transform. Nothing is returned or written
 * to disk.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

//选择模型类型的插件
//两种情况：1渲染优化+选择模型，2选择模型
public class GenKKPlugin_ChooseModel : MonoBehaviour {

    public RuntimePlatform platform_;

    public string AB {
        get {
            // Produces "all/<platform string>/kkplugin_choosemodel".
            return string.Format("all/{0}/kkplugin_choosemodel",
                LocalDBMgr.ToPlatformStr(platform_));
        }
    }
    public string Asset {
        get {
            return "KKPlugin_ChooseModel";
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

    public void Gen() {
        JsonData jdRoot = new JsonData();

        jdRoot["plugin"] = Plugin;
        jdRoot["name"] = Name;

        JsonData array = new JsonData(); //source

        // Each Gen call also logs its own output. The copies list keeps the component order, so
        // copies[i] pairs with generaters[i].
        var generaters = transform.GetComponentsInChildren<GenDynamicColliderConf>(true);
        List<JsonData> copies = new List<JsonData>();
        for (int l = 0, c = generaters.Length; l < c; l++) {
            var generater = generaters[l];
            copies.Add(generater.Gen());
        }

        for (int index = 0, c = copies.Count; index < c; index++) {
            //[序号 , 显示优化模型之后可以选择, 模型1, 模型 ]
            var copy = copies[index];
            var source = generaters[index];

            JsonData jdRowArray = new JsonData();

            string n1 = "-1", n2 = "";
            // The values set on n1 and n2 are replaced, since out parameters are assigned by the
            // call.
            GenKKPlugin_Utils.LocateCollidersRoot(transform, source.transform, out n1, out n2);

            var n3 = string.Format("找到 {0} 并点击", generaters[index].name);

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
