/*
 * Tunes four particle effects found under fixed child paths and logs their settings as an "fxConf"
 * JSON fragment. Start must run first. For every particle system under the click, correct and
 * error effects, it stores the authored start size and speed divided by a baseline scale, keyed by
 * GameObject instance ID. ScaleParticleSystem and ScaleParticleSystem_StartSpeed multiply those
 * stored values by a new scale. Show applies the public scale fields and plays the effects, and
 * Gen calls Show before writing the JSON so the preview matches the output.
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


public class GenKKPlugin_FXConf : MonoBehaviour 
{

    private ParticleSystem click_;
    private ParticleSystem correct_;
    private ParticleSystem error_;
    private ParticleSystem success_;


    /// <summary>
    /// At its default of 0.3 this equals the click baseline used in Start, so the click effect
    /// keeps its authored size until the value is changed.
    /// </summary>
    public float clickSizeScale_ = 0.3f;
    public float clickSpeedScale_ = 0.1f;
    public float correctSizeScale_ = 0.2f;
    public float errorSizeScale_ = 0.2f;
    /// <summary>
    /// Local position given to the success effect in Show, and written out as the "success" array.
    /// </summary>
    public Vector3 completeLocalPos_ = new Vector3(0, 0, 4);

    /// <summary>
    /// Keyed by the instance ID of each particle GameObject; each value is a (min, max) pair
    /// normalized by the baseline scale of the effect it belongs to.
    /// </summary>
    private Dictionary<int, System.Tuple<float, float>> initSizeScales_ = new Dictionary<int, System.Tuple<float, float>>();
    private Dictionary<int, System.Tuple<float, float>> initSpeedScales_ = new Dictionary<int, System.Tuple<float, float>>();
    

    void Start()
    {
        // Find returns null when a path is missing, and GetComponent on that null then throws, so
        // all four paths must exist.
        click_ = transform.Find("3dArts/click(Clone)").GetComponent<ParticleSystem>();
        correct_ = transform.Find("3dArts/correct(Clone)").GetComponent<ParticleSystem>();
        error_ = transform.Find("3dArts/error(Clone)").GetComponent<ParticleSystem>();
        success_ = transform.Find("scene/Main Camera/complete(Clone)").GetComponent<ParticleSystem>();

        // Baselines in the order of pss below (click, correct, error); sizes[i] and speeds[i]
        // apply to every particle system under pss[i].
        List<float> sizes = new List<float>() { 
             0.3f, 0.2f, 0.2f
        };
        List<float> speeds = new List<float>() { 
             0.1f, 1, 1
        };
        List<ParticleSystem> pss = new List<ParticleSystem>() { 
            click_, correct_, error_ 
        };
        // 记录初始size
        for (int i = 0, max = pss.Count; i < max; i++) 
        {
            ParticleSystem ps = pss[i];           
            // GetComponentsInChildren includes ps itself, so the root system is recorded as well
            // as its children.
            ParticleSystem[] pss_child = ps.GetComponentsInChildren<ParticleSystem>(true);
            if (pss_child != null && pss_child.Length > 0) 
            {
                for (int j = 0, max_j = pss_child.Length; j < max_j;j++) 
                {
                    ParticleSystem p = pss_child[j];           
                    // Example: an authored start size range of 0.15..0.6 under click, with
                    // baseline 0.3, is stored as 0.5..2; scaling by 0.3 later restores 0.15..0.6,
                    // and scaling by 0.6 doubles it.
                    var initSize = (new System.Tuple<float, float>(p.main.startSize.constantMin / sizes[i],
                                                p.main.startSize.constantMax / sizes[i]));
                    // Dictionary.Add throws on a repeated key, so each GameObject can be recorded
                    // only once.
                    initSizeScales_.Add(p.gameObject.GetInstanceID(), initSize);                    
                }
            }
        }

        // 记录初始
        for (int i = 0, max = pss.Count; i < max; i++)
        {
            ParticleSystem ps = pss[i];
            ParticleSystem[] pss_child = ps.GetComponentsInChildren<ParticleSystem>(true);
            if (pss_child != null && pss_child.Length > 0)
            {
                for (int j = 0, max_j = pss_child.Length; j < max_j; j++)
                {
                    ParticleSystem p = pss_child[j];

                    // Same normalization for speed; click uses 0.1 and the other two use 1, so
                    // their stored speeds equal the authored ones.
                    var initSpeed = (new System.Tuple<float, float>(p.main.startSpeed.constantMin / speeds[i],
                                                p.main.startSpeed.constantMax / speeds[i]));

                    initSpeedScales_.Add(p.gameObject.GetInstanceID(), initSpeed);
                } 
                
            }
        }
    }




    /// <summary>
    /// Only particle systems recorded in Start have entries; passing success_ or any other system
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    public void ScaleParticleSystem(ParticleSystem ps, float scale)
    {
        ParticleSystem[] pss_child = ps.GetComponentsInChildren<ParticleSystem>(true);
        if (pss_child != null && pss_child.Length > 0)
        {
            for (int i = 0, max_i = pss_child.Length; i < max_i; i++)
            {
                ParticleSystem p = pss_child[i];
                // MainModule is a struct that forwards to the particle system, so assigning
                // through this local copy changes the system itself.
                ParticleSystem.MainModule main = p.main;
                // Both ends of the range scale by the same factor, so a size whose min and max
                // were equal stays that way.
                main.startSize = new ParticleSystem.MinMaxCurve(scale * initSizeScales_[p.gameObject.GetInstanceID()].Item1,
                                                                    scale * initSizeScales_[p.gameObject.GetInstanceID()].Item2);
            }
        }
    }


    /// <summary>
    /// Same lookup rule as ScaleParticleSystem, against the speed table.
    /// </summary>
    public void ScaleParticleSystem_StartSpeed(ParticleSystem ps, float scale)
    {
        ParticleSystem[] pss_child = ps.GetComponentsInChildren<ParticleSystem>(true);
        if (pss_child != null && pss_child.Length > 0)
        {
            for (int i = 0, max_i = pss_child.Length; i < max_i; i++)
            {
                ParticleSystem p = pss_child[i];
                ParticleSystem.MainModule main = p.main;
                main.startSpeed = new ParticleSystem.MinMaxCurve(scale * initSpeedScales_[p.gameObject.GetInstanceID()].Item1,
                                                                    scale * initSpeedScales_[p.gameObject.GetInstanceID()].Item2);
            }
        }
    }



    public void Gen()
    {
        // Show runs first so the effects in the scene reflect the values being exported.
        Show();

        JsonData jdata = new JsonData();
        // Toggle keys are written only for inactive effects, as the string "false"; active effects
        // leave their key out.
        if(!click_.gameObject.activeSelf)
            jdata["click_toggle"] = "false";
        if (!correct_.gameObject.activeSelf)
            jdata["correct_toggle"] = "false";
        if (!error_.gameObject.activeSelf)
            jdata["error_toggle"] = "false";
        if (!success_.gameObject.activeSelf)
            jdata["success_toggle"] = "false";

        JsonData click_data = new JsonData();
        // Values are rounded to three decimals through string formatting, e.g. 0.12345 becomes
        // 0.123.
        click_data.Add(double.Parse(clickSizeScale_.ToString("F3")));
        click_data.Add(double.Parse(clickSpeedScale_.ToString("F3")));
        jdata["click"] = click_data;

        JsonData correct_data = new JsonData();
        correct_data.Add(double.Parse(correctSizeScale_.ToString("F3")));
        jdata["correct"] = correct_data;

        JsonData error_data = new JsonData();
        error_data.Add(double.Parse(errorSizeScale_.ToString("F3")));
        jdata["error"] = error_data;

        JsonData success_datq = new JsonData();
        success_datq.Add(double.Parse(completeLocalPos_.x.ToString("F3")));
        success_datq.Add(double.Parse(completeLocalPos_.y.ToString("F3")));
        success_datq.Add(double.Parse(completeLocalPos_.z.ToString("F3")));
        jdata["success"] = success_datq;

        // The prefix makes the log line a ready "fxConf" property rather than a standalone JSON
        // object.
        Debug.LogError(string.Format("\"fxConf\":{0}", System.Text.RegularExpressions.Regex.Unescape(jdata.ToJson())));
    }

    public void Show()
    {
        ScaleParticleSystem(click_, clickSizeScale_);
        // Only the click effect gets a speed scale; the speeds of correct and error are left as
        // they are.
        ScaleParticleSystem_StartSpeed(click_, clickSpeedScale_);
        click_.Play();
        
        ScaleParticleSystem(correct_, correctSizeScale_);
        correct_.Play();
        ScaleParticleSystem(error_, errorSizeScale_);
        error_.Play();


        // The success effect is positioned rather than scaled.
        success_.transform.localPosition = completeLocalPos_;
        success_.Play();
    }

}
