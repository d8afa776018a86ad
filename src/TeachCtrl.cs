/*
 * Drives a teaching overlay that runs Lua through luaCtrl_ and moves between teaching pages by
 * evaluating JavaScript in the browser held by Main_H5_win. PrePage and NextPage drop calls while
 * exiting_, loadingKPoint_ or entering_ is set. Otherwise they ask the page whether a neighbouring
 * page exists, tear down the current kpoint or video teaching, request the page and pass the
 * returned string to Lua. Commands reach Lua by setting cmd_ to a JSON array, disabling and
 * re-enabling luaCtrl_, and then clearing cmd_. Each JS call goes through TryEvalJS, which waits
 * for both the result and the browser's restore.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

public class TeachCtrl : obterix.VUnityInstance<TeachCtrl>
{
    public obterix.VLuaBehaviour luaCtrl_;

    /// <summary>
    /// Set when event 3002 reports 0 and cleared by event 6000; while true, IsLoading makes PrePage
    /// and NextPage return early.
    /// </summary>
    public bool loadingKPoint_;
    public string initData_;

    /// <summary>
    /// Guards _ExitTeach against re-entry; reset after the exit finishes, when it throws, and in
    /// OnDisable.
    /// </summary>
    bool exiting_;
    /// <summary>
    /// Set by PrePage and NextPage before their async work. Cleared when no page exists, when the
    /// new page is not a kpoint, on event 3002 with 1, or on event 6000.
    /// </summary>
    bool entering_;

    /// <summary>
    /// Holds a JSON command only during the disable and enable pair in HandleCmd; otherwise it is
    /// empty.
    /// </summary>
    public string cmd_;
    
    public static void Create()
    {
        // The prefab persists across scene loads and starts inactive, so the first ToggleTeachUI
        // call with toggle true activates it.
        var obj = UnityEngine.Object.Instantiate(Resources.Load("UI/PC/Teach")) as GameObject;
        UnityEngine.Object.DontDestroyOnLoad(obj);
        obj.name = "Teach";
        obj.SetActive(false);
    }
    
    protected override void _OnCreate()
    {
        luaCtrl_ = gameObject.GetComponent<obterix.VLuaBehaviour>();
        Debug.LogError("luaCtrl_ -  - " + gameObject.name);
        // Event 3002 carries an int and 6000 carries nothing; _OnDestroy removes exactly this
        // pair, so keep the two lists matched.
        EventMgr.GetInst().AddEventListener<int>(3002, OnLoadingProgress);
        EventMgr.GetInst().AddEventListener(6000, OnLoadingClose);
    }

    protected override void _OnDestroy()
    {
        EventMgr.GetInst().RemoveEventListener<int>(3002, OnLoadingProgress);
        EventMgr.GetInst().RemoveEventListener(6000, OnLoadingClose);
    }

    public void OnLoadingProgress(int value)
    {
        // Only 0 and 1 have an effect: 0 marks a kpoint load as started, 1 ends entering. Other
        // values are ignored.
        if (value==0)
        {
            Debug.LogError("OnLoadingProgress - " + value);
            loadingKPoint_ = true;
        }
        else if (value==1)
        {
            Instance.entering_ = false;
        }
    }

    public void OnLoadingClose()
    {
        loadingKPoint_ = false;
        Instance.entering_ = false;
    }
    
    public void OnDisable()
    {
        // Clears exiting_ whenever the object is hidden, so a later show does not find page
        // changes still blocked.
        exiting_ = false;
    }

    public static void ToggleTeachUI(JSONNode args)
    {
        Debug.LogError("ToggleTeachUI");
        Debug.LogError("ToggleTeachUI - " + (string)args[0]);
        // args[0] must be a JSON string with "toggle" and "pageStr". Only the exact text "true"
        // shows the UI; anything else hides it.
        JsonData j = VExtend.ToJsonData((string) args[0]);
        var toggle = VExtend.JGetString(j, "toggle") == "true";
        var pageStr = VExtend.JGetString(j, "pageStr");
        Debug.LogError("pageStr - " + pageStr);

        if (toggle)
        {
            // initData_ is stored before activation. If the object is already active, luaCtrl_ is
            // disabled and re-enabled instead, so it runs again with the new value.
            Instance.initData_ = pageStr;
            if (!Instance.gameObject.activeSelf)
            {
                Instance.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Instance.luaCtrl_ - " + Instance.luaCtrl_);
                Instance.luaCtrl_.enabled = false;
                Instance.luaCtrl_.enabled = true;
            }
        }
        else
        {
            Instance.gameObject.SetActive(false);
        }
    }

    public static void Exit(Action onDone)
    {
        // Order: the page runs its exit script, then local teardown, then the browser is shown and
        // onDone is called if it is not null.
        TryEvalJS("Global_ExitTeach()", ret =>
        {
            Debug.LogError("Global_ExitTeach");
            _ExitTeach(() =>
            {
                Main_H5_win.Instance.ToggleBrowser(true);
                if (onDone!=null) onDone();
            });
        });
    }

    static void _ExitTeach(Action action)
    {
        // A call made while an exit is running returns without invoking action, so that caller's
        // continuation never runs.
        if (Instance.exiting_)
        {
            Debug.LogError("_ExitTeach");
            return;
        }
        _rExitTeach(action);
    }
    
    static void _rExitTeach(Action action)
    {
        Instance.exiting_ = true;
        Debug.LogError("Instance.exiting_ = true;");
        var teachWhat = Main_H5_win.Instance.teachWhat_;
        // An exception here is logged and resets exiting_. The finally block still runs, so action
        // is invoked even when quitting failed.
        try
        {
            if (teachWhat =="kpoint")
            {
                VExtend.QuitKnowledgePointStudy();
            }
            else if (teachWhat == "video")
            {
                Main_H5_win.Instance.CloseVideo();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            Instance.exiting_ = false;
            Debug.LogError("Instance.exiting_ = false;");
        }
        finally
        {
            if (teachWhat == "video")
            {
                Main_H5_win.Instance.ToggleBrowser(true);
            }
            // teachWhat_ is cleared before action runs, so callbacks inside action see an empty
            // value until something sets it again.
            Main_H5_win.Instance.teachWhat_ = "";
            action.Invoke();
            // Reset after action, so exiting_ is still true while action runs.
            Instance.exiting_ = false;
            Debug.LogError("Instance.exiting_ = false;");
        }
    }

    public static void Destop()
    {
        WindowsCtrl.AppMinSize();
    }

    public static bool IsLoading
    {
        get
        {
            // Only loadingKPoint_ decides the result; the teachWhat_ log has no effect on it.
            if (Instance.loadingKPoint_) return true;
            Debug.LogError("teach what?? " + Main_H5_win.Instance.teachWhat_);
            return false;
        }
    }
    
    public static void PrePage()
    {
        if (Instance.exiting_)
        {
            Debug.LogError("正在退出…… - " + Main_H5_win.Instance.teachWhat_);
            return;
        }
        
        if (IsLoading)
        {
            Debug.LogError("正在加载 - " + Main_H5_win.Instance.teachWhat_);
            return;
        }
        
        if (Instance.entering_)
        {
            Debug.LogError("正在进入 - " + Main_H5_win.Instance.teachWhat_);
            return;
        }

        // Set before the async page check, so repeated presses during the JS round trips are
        // refused by the entering_ check.
        Instance.entering_ = true;
        HasPrePage(has =>
        {
            if (has)
            {
                _ExitTeach(() =>
                {
                    Debug.LogError("Global_PreTeachPage pre");
                    TryEvalJS("Global_PreTeachPage()", ret =>
                    {
                        Debug.LogError("Global_PreTeachPage ret - " + (string)ret);
                            // For a kpoint, entering_ stays true until event 3002 with 1 or event
                            // 6000 clears it.
                            if (Main_H5_win.Instance.teachWhat_ != "kpoint")
                            {
                                Debug.LogError("已经进入 - " + Main_H5_win.Instance.teachWhat_);
                                Instance.entering_ = false;
                            }
                        ModifyTeachPageStr((string)ret);
                    });
                });
            }
            else
            {
                Debug.LogError("不存在上一页");
                Instance.entering_ = false;
            }
        });
    }
    
    public static void NextPage()
    {
        if (Instance.exiting_)
        {
            Debug.LogError("正在退出…… - " + Main_H5_win.Instance.teachWhat_);
            return;
        }

        if (IsLoading)
        {
            Debug.LogError("正在加载 - " + Main_H5_win.Instance.teachWhat_);
            return;
        }
        
        if (Instance.entering_)
        {
            Debug.LogError("正在进入 - " + Main_H5_win.Instance.teachWhat_);
            return;
        }
        Instance.entering_ = true;
        HasNextPage(has =>
        {
            if (has)
            {
                _ExitTeach(() =>
                {
                    Debug.LogError("Global_NextTeachPage pre");
                    TryEvalJS("Global_NextTeachPage()", ret =>
                    {
                        Debug.LogError("Global_NextTeachPage ret - " + (string)ret + " - " + Main_H5_win.Instance.teachWhat_);
                            if (Main_H5_win.Instance.teachWhat_ != "kpoint") 
                            {
                                Instance.entering_ = false;
                            }
                        
                        ModifyTeachPageStr((string)ret);
                    });
                });
            }
            else
            {
                Debug.LogError("不存在下一页");
                Instance.entering_ = false;
            }
        });
    }

    public static void HasPrePage(Action<bool> onReturn)
    {
        TryEvalJS("Global_HasPreTeachPage()", ret =>
        {
            Debug.LogError("Global_HasPreTeachPage ret - " + (string)ret);
            // Only the exact string "true" counts as yes; any other text is false.
            onReturn.Invoke((string)ret == "true");
        });
    }

    public static void HasNextPage(Action<bool> onReturn)
    {
        TryEvalJS("Global_HasNextTeachPage()", ret =>
        {
            Debug.LogError("Global_HasNextTeachPage ret - " + (string)ret);
            onReturn.Invoke((string)ret == "true");
        });
    }

    public static void ModifyTeachPageStr(string pageStr)
    {
        // Null or empty page strings are never forwarded to Lua.
        if (!string.IsNullOrEmpty(pageStr))
            HandleCmd("ModifyTeachPageStr", pageStr);
    }
    
    public static void HandleCmd(string cmd, params string[] args)
    {
        Debug.LogError("HandleCmd - " + cmd);
        // Example: HandleCmd("ModifyTeachPageStr", "p") sets cmd_ to ["ModifyTeachPageStr","p"]
        // for the re-enable, then clears it.
        JsonData j = new JsonData() {  };
        j.SetJsonType(JsonType.Array);
        j.Add(cmd);
        for (int i = 0, length = args.Length; i < length; i++)
        {
            j.Add(args[i]);
        }
        
        Instance.cmd_ = j.ToJson();
        Instance.luaCtrl_.enabled = false;
        Instance.luaCtrl_.enabled = true;
        Instance.cmd_ = "";
    }

    public static void TryActiveBrowser_OnlyCallJS(Action action, Action onDone)
    {
        Instance.StartCoroutine(rTryActiveBrowser_OnlyCallJS(action, onDone));
    }

    private static IEnumerator rTryActiveBrowser_OnlyCallJS(Action action, Action onDone)
    {
        // The initial state is kept, so only a browser activated here is deactivated again
        // afterwards.
        var active = Main_H5_win.Instance.IsBrowserActive;

        if (!active)
        {
            Main_H5_win.Instance.gameObject.SetActive(true);
            // The object is activated with its Canvas disabled, so the JS can run without the
            // browser showing.
            Main_H5_win.Instance.gameObject.GetComponent<Canvas>().enabled = false;
        }
        
        // Two end-of-frame waits come before the JS call and two before restoring the browser.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        action?.Invoke();
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        if (!active)
        {
            Main_H5_win.Instance.gameObject.SetActive(false);
            // The Canvas is re-enabled after deactivation, so the next normal activation shows it.
            Main_H5_win.Instance.gameObject.GetComponent<Canvas>().enabled = true;
        }
        
        onDone?.Invoke();
    }
    
    static void TryEvalJS(string js, Action<JSONNode> onReturn)
    {
        Instance.StartCoroutine(rTryEvalJS(js, onReturn));
    }
    
    static IEnumerator rTryEvalJS(string js, Action<JSONNode> onReturn)
    {
        JSONNode rs = null;
        var doneJS = false;
        var doneRecoverBrowser = false;

        TryActiveBrowser_OnlyCallJS(() =>
        {
            Main_H5_win.Instance.EvalJS(js, _rs =>
            {
                rs = _rs;
                doneJS = true;
            });
        },() =>
        {
            doneRecoverBrowser = true;
        });

        // Both flags are needed because the JS result may arrive before or after the browser is
        // restored; onReturn runs only once both are done.
        while (true)
        {
            if (doneJS && doneRecoverBrowser)
            {
                break;
            }
            
            // Checks once per frame.
            yield return null;
        }
        
        onReturn.Invoke(rs);
    }
}
