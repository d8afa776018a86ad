/*
 * Captures the layout of an opening screen and logs it as JSON. It reads the teacher image, its
 * question dialog and text under fixed "steps/teacher" paths. When the "3dArts" node under this
 * object's grandparent has children, it also writes the local transform of the first child as
 * "model".
 */
using System.Text.RegularExpressions;
using LitJson;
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


public class GenKOpeningConf : MonoBehaviour
{


    public void Gen()
    {
        JsonData jdata = new JsonData();


        Transform trans = transform;
        {
            // Each Find path must exist with the expected component; a missing node makes
            // GetComponent on null throw.
            RectTransform teacher = trans.Find("steps/teacher").GetComponent<Image>().rectTransform;
            jdata["teacher"] = GenKKPlugin_Utils.ToPosSizeDir(teacher);

            RectTransform dialog = trans.Find("steps/teacher/question").GetComponent<Image>().rectTransform;
            jdata["dialog"] = GenKKPlugin_Utils.ToPosSizeDir(dialog);

            Text desc = trans.Find("steps/teacher/question/Text").GetComponent<Text>();
            // Six numbers: the five position and size values, plus the font size.
            JsonData desc_posSize = GenKKPlugin_Utils.ToPosSize(desc.rectTransform);
            desc_posSize.Add(desc.fontSize);
            jdata["descConf"] = desc_posSize;
            jdata["desc"] = desc.text;



            // Looks two levels up, so this object must have a grandparent that contains "3dArts".
            Transform art = trans.parent.parent.Find("3dArts");
            Transform model = null;            
            // With no children under "3dArts", the "model" key is omitted.
            if (art.childCount > 0)
            {
                model = art.GetChild(0);
            }
            if (model != null)
            {
                jdata["model"] = GenKKPlugin_Utils.ToLocalTrans(model);
            }
        }

        Debug.LogError(Regex.Unescape(jdata.ToJson()));
    }
}
