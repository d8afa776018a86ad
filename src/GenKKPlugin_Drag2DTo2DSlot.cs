/*
 * Logs a plugin config JSON built only from inspector fields. It holds the plugin pair, name,
 * taskName, the checkBlockVisible string, a slots array and a dragables array of [slot, dragables]
 * pairs. Nothing is returned or written.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

//需要生成多个记录
//记录时，如果判断ild查找路径，要记录当前拖拽图片的版本，不要新下载一个拖拽图片，因为拖拽图片和3d模型是同步动画的
public class GenKKPlugin_Drag2DTo2DSlot : MonoBehaviour {

    public RuntimePlatform platform_;

    public string AB {
        get {
            return string.Format("all/{0}/kkplugin_drag2dto2dslot",
                LocalDBMgr.ToPlatformStr(platform_));
        }
    }
    public string Asset {
        get {
            return "KKPlugin_Drag2DTo2DSlot";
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

    public string Name = "插件名字";
    public string TaskName = "任务名字";
    /// <summary>
    /// Kept as a string, so the JSON carries "true" rather than a boolean.
    /// </summary>
    public string CheckBlockVisible = "true";

    /// <summary>
    /// Entries are copied as they are, and the code does not check the count.
    /// </summary>
    public List<string> slots_; //数量为2

    [System.Serializable]
    public class DragableArgs {
        public string slot_;
        public string dragables_;
    }

    [SerializeField]
    public List<DragableArgs> dragables_;

    public void Gen() {
        JsonData jdRoot = new JsonData();

        jdRoot["plugin"] = Plugin;
        jdRoot["name"] = Name;
        jdRoot["taskName"] = TaskName;
        jdRoot["checkBlockVisible"] = CheckBlockVisible;

        JsonData jdslots = new JsonData();
        // Setting Array type makes an empty list still write as [].
        jdslots.SetJsonType(JsonType.Array);

        foreach (var slot in slots_) {
            jdslots.Add(slot);
        }

        jdRoot["slots"] = jdslots;

        JsonData jdRow = null;
        JsonData jdDragablesArray = new JsonData();
        jdDragablesArray.SetJsonType(JsonType.Array);

        foreach (var dragableArg in dragables_) {
            jdRow = new JsonData();
            // Each row is a two-element array holding the slot string and the dragables string,
            // copied without parsing.
            jdRow.SetJsonType(JsonType.Array);
            jdRow.Add(dragableArg.slot_);
            jdRow.Add(dragableArg.dragables_);
            jdDragablesArray.Add(jdRow);
        }

        jdRoot["dragables"] = jdDragablesArray;

        Debug.LogError(System.Text.RegularExpressions.Regex.Unescape(jdRoot.ToJson()));
    }
}
