/*
 * Emits a JSON array that describes one event for the plugin configuration, and logs it. The first
 * element is always the event name; for CreateABObj it is followed by a bundle/asset pair, the
 * collider location of this object and its local transform.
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


public class GenKKPlugin_Event : MonoBehaviour 
{
    public GenKKPlugin_Utils.EEvent eventType_;
    public UnityEngine.Object[] args_;

    public void Gen()
    {

        JsonData jdata = new JsonData();
        // Enum ToString gives the member name, such as "CreateABObj".
        jdata.Add(eventType_.ToString());
        if (eventType_ == GenKKPlugin_Utils.EEvent.CreateABObj)
        {

            JsonData ab_data = new JsonData();
            ab_data.Add("AB包名字");
            ab_data.Add("资源名字");


            string _childIndex = "-1";
            string _childChildPath = "";

            JsonData collider_data = new JsonData();
            // args_[0] must be a GameObject; it is passed as the model root, while the location is
            // measured from this object's own transform.
            GenKKPlugin_Utils.LocateCollidersRoot(((GameObject)args_[0]).transform, transform, out _childIndex, out _childChildPath);
            collider_data.Add(_childIndex);
            collider_data.Add(_childChildPath);

            // Three arrays: local position, local Euler angles, local scale.
            JsonData trans_data = GenKKPlugin_Utils.ToLocalTrans(transform);

            jdata.Add(ab_data);
            jdata.Add(collider_data);
            jdata.Add(trans_data);
        }
        Debug.LogError(Regex.Unescape(jdata.ToJson()));
    }
}
