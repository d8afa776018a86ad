/*
 * Captures one teaching step's UI from fixed child names and logs it as JSON. Gen reads the
 * background, student figure, question bubble, text and next button. It always writes "oneOff" as
 * "false" and "activeSelf" as "true", and adds the background color and the student block only
 * when those objects are active. Each active child of "focuss" adds an object with its frame, line
 * and text layout to the "focuss" array. The helper methods round every number to three decimals
 * and write booleans as strings.
 */
using LitJson;
using System.Text.RegularExpressions;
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
using UnityEngine.UI;

public class GenTeachStepConf : MonoBehaviour
{

    public void Gen()
    {

        Transform trans = transform;
        // Every child named here must exist with the component asked for; Find returns null for a
        // missing one, and the chained GetComponent then throws.
        Image bg = trans.Find("bg").GetComponent<Image>();
        RectTransform student = trans.Find("student").GetComponent<RectTransform>();
        RectTransform question = trans.Find("question").GetComponent<RectTransform>();
        Text desc = trans.Find("Text").GetComponent<Text>();
        RectTransform text = desc.GetComponent<RectTransform>();
        Button next = trans.Find("next").GetComponent<Button>();
        Transform focuss = trans.Find("focuss");

        JsonData step_data = new JsonData();
        step_data["oneOff"] = ToBoolStr(false);
        step_data["activeSelf"] = ToBoolStr(true); 
        bool bggo = bg.gameObject.activeSelf;
        // Flags come from activeSelf, so a node hidden only by an inactive parent still counts as
        // on.
        step_data["toggleBG"] = ToBoolStr(bggo);
        // bgColor is written only when the background is shown; otherwise the key is absent.
        if (bggo)
        {
            JsonData bgcolor_data = ToColor255(bg.color);
            step_data["bgColor"] = bgcolor_data;
        }

        bool got = student.gameObject.activeSelf;
        step_data["toggle"] = ToBoolStr(got);
        if (got)
        {
            // The student position and size get a sixth number, local scale x, while the dialog
            // and text get five.
            step_data["studentPosSize"] = ToPosSizeDir(student);
            step_data["dialogPosSize"] = ToPosSize(question);
            step_data["descPosSize"] = ToPosSize(text);
            step_data["descFontSize"] = desc.fontSize;
            step_data["desc"] = desc.text;
        }
        step_data["toggleNext"] = ToBoolStr(next.gameObject.activeSelf);

        JsonData focus_data = new JsonData();
        // Set to an array up front so "focuss" serializes as [] when no focus child is active.
        focus_data.SetJsonType(JsonType.Array);
        for (int i = 0, max = focuss.childCount; i < max; i++)
        {
            Transform focus = focuss.GetChild(i);
            // Inactive focus groups are skipped entirely, so array positions need not match child
            // indices.
            if (focus.gameObject.activeSelf)
            {
                JsonData focus_group_data = new JsonData();
                RectTransform frame = focus.Find("frame").GetComponent<RectTransform>();
                RectTransform line = focus.Find("line").GetComponent<RectTransform>();
                Text desc_focus = focus.Find("desc").GetComponent<Text>();
                RectTransform text_focus = desc_focus.GetComponent<RectTransform>();

                focus_group_data["focusPosSize"] = ToPosSize(frame);
                focus_group_data["linePosSize"] = ToPosSize(line);
                focus_group_data["descPosSize"] = ToPosSize(text_focus);
                focus_group_data["desc"] = desc_focus.text;
                focus_data.Add(focus_group_data);
            }
        }
        step_data["focuss"] = focus_data;

        Debug.LogError(Regex.Unescape(step_data.ToJson()));
    }

    /// <summary>
    /// Example: a half-transparent white (1, 1, 1, 0.5) becomes [255, 255, 255, 127.5].
    /// </summary>
    public JsonData ToColor255(Color color)
    {
        JsonData jdata = new JsonData();
        jdata.Add(ToDouble_3precision(color.r * 255f));
        jdata.Add(ToDouble_3precision(color.g * 255f));
        jdata.Add(ToDouble_3precision(color.b * 255f));
        jdata.Add(ToDouble_3precision(color.a * 255f));
        return jdata;
    }

    /// <summary>
    /// Rounds to three decimals.
    /// </summary>
    public double ToDouble_3precision(float num) 
    {
        // Example: 12.34567 formats as "12.346" and parses back to 12.346.
        return double.Parse(num.ToString("F3"));
    }

    public string ToBoolStr(bool b) 
    {
        // Produces lowercase strings rather than JSON booleans.
        return b == false ? "false" : "true";
    }

    /// <summary>
    /// Five values: local position x, y and z, then sizeDelta x and y.
    /// </summary>
    public JsonData ToPosSize(RectTransform rtrans)
    {
        JsonData jdata = new JsonData();
        jdata.Add(ToDouble_3precision(rtrans.localPosition.x));
        jdata.Add(ToDouble_3precision(rtrans.localPosition.y));
        jdata.Add(ToDouble_3precision(rtrans.localPosition.z));
        jdata.Add(ToDouble_3precision(rtrans.sizeDelta.x));
        jdata.Add(ToDouble_3precision(rtrans.sizeDelta.y));
        return jdata;
    }

    public JsonData ToPosSizeDir(RectTransform rtrans)
    {
        JsonData jdata = ToPosSize(rtrans);
        jdata.Add(ToDouble_3precision(rtrans.localScale.x));
        return jdata;
    }
}
