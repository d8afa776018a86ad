using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the app's screens. Panels are prefabs under Resources/UI, named after the panel and made
/// once. The panel stack (PushPanel / BackToLastPanel) holds the pages; the front one is shown and
/// the ones below are paused; one pushed again from below exits and is entered afresh. Windows
/// open above the stack in the MID and TOP layers and are destroyed when closed. Lasting panels
/// (the tab bar, the loading screen) are made once and only shown or hidden. A page pushed with
/// showTab shows the tab bar under it.
/// </summary>
public class UIMgr : MonoSingleton<UIMgr>
{
    public const string PanelFolder = "UI/";
    private const string TabPanelName = "TabPanel";

    public GameObject m_Bg;
    public Transform m_Bot;
    public Transform m_Mid;
    public Transform m_Top;
    public Transform m_DontDestroy;

    private class StackEntry
    {
        public BasePanel panel;
        public bool showTab;
    }

    private readonly List<StackEntry> m_Stack = new List<StackEntry>();
    private readonly Dictionary<string, BasePanel> m_Panels = new Dictionary<string, BasePanel>();
    private readonly HashSet<GameObject> m_Windows = new HashSet<GameObject>();

    private void Start()
    {
        OpenTopOrMidUI("GuideScrollView", UILAYER.MID);
    }

    /// <summary>
    /// The page in front, or null.
    /// </summary>
    public BasePanel TopPanel
    {
        get
        {
            PurgeDestroyed();
            return m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1].panel : null;
        }
    }

    public int PanelCount
    {
        get
        {
            PurgeDestroyed();
            return m_Stack.Count;
        }
    }

    private void PurgeDestroyed()
    {
        m_Stack.RemoveAll(e => e.panel == null);
    }

    private GameObject Create(string name, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>(PanelFolder + name);
        if (prefab == null)
        {
            Debug.LogError("UIMgr: no panel prefab " + PanelFolder + name);
            return null;
        }
        return UIHelper.AddChild(prefab, parent.gameObject);
    }

    private BasePanel GetPanel(string name, Transform parent)
    {
        BasePanel panel;
        if (m_Panels.TryGetValue(name, out panel) && panel != null)
        {
            if (panel.transform.parent != parent)
            {
                panel.transform.SetParent(parent, false);
            }
            return panel;
        }
        GameObject go = Create(name, parent);
        if (go == null)
        {
            return null;
        }
        panel = go.GetComponent<BasePanel>();
        if (panel == null)
        {
            Debug.LogError("UIMgr: " + name + " has no panel script");
            Destroy(go);
            return null;
        }
        m_Panels[name] = panel;
        panel.Init();
        return panel;
    }

    /// <summary>
    /// Brings a page to the front of the stack. The page in front is paused; a page already in the
    /// stack is moved to the front rather than made twice, and exits before it is entered again.
    /// </summary>
    public void PushPanel(string name, bool showTab = true)
    {
        PurgeDestroyed();
        BasePanel panel = GetPanel(name, m_Bot);
        if (panel == null)
        {
            return;
        }
        StackEntry top = m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1] : null;
        if (top != null && top.panel != panel)
        {
            top.panel.OnPause();
            if (m_Stack.Exists(e => e.panel == panel))
            {
                panel.OnExit();
            }
        }
        m_Stack.RemoveAll(e => e.panel == panel);
        m_Stack.Add(new StackEntry { panel = panel, showTab = showTab });
        panel.OnEnter();
        ShowTab(showTab);
    }

    /// <summary>
    /// Leaves the page in front and returns to the one below it. The last page stays.
    /// </summary>
    public void BackToLastPanel()
    {
        PurgeDestroyed();
        if (m_Stack.Count <= 1)
        {
            return;
        }
        StackEntry top = m_Stack[m_Stack.Count - 1];
        m_Stack.RemoveAt(m_Stack.Count - 1);
        top.panel.OnExit();
        StackEntry last = m_Stack[m_Stack.Count - 1];
        last.panel.OnEnter();
        ShowTab(last.showTab);
    }

    /// <summary>
    /// Clears the stack and the lasting panels: each page is released and exits, each lasting panel
    /// is released and hidden.
    /// </summary>
    public void ReleaseAllPanel()
    {
        PurgeDestroyed();
        for (int i = m_Stack.Count - 1; i >= 0; i--)
        {
            m_Stack[i].panel.OnRelease();
            m_Stack[i].panel.OnExit();
        }
        m_Stack.Clear();
        foreach (BasePanel panel in m_Panels.Values)
        {
            if (panel != null && panel.transform.parent != m_Bot && panel.gameObject.activeSelf)
            {
                panel.OnRelease();
                panel.SetPanelVisual(false);
            }
        }
    }

    /// <summary>
    /// Leaves every page of the stack (and the tab bar), for screens that need the whole display.
    /// </summary>
    public void PopAllPanel_interface()
    {
        PurgeDestroyed();
        for (int i = m_Stack.Count - 1; i >= 0; i--)
        {
            m_Stack[i].panel.OnExit();
        }
        m_Stack.Clear();
        ShowTab(false);
    }

    private Transform Layer(UILAYER layer)
    {
        return layer == UILAYER.TOP ? m_Top : m_Mid;
    }

    /// <summary>
    /// Opens a window in the MID or TOP layer, in front of the others there.
    /// </summary>
    public void OpenTopOrMidUI(string name, UILAYER layer)
    {
        Transform parent = Layer(layer);
        Transform open = parent.Find(name);
        GameObject go = open != null ? open.gameObject : Create(name, parent);
        if (go == null)
        {
            return;
        }
        BasePanel panel = go.GetComponent<BasePanel>();
        if (open == null)
        {
            m_Windows.Add(go);
            if (panel != null)
            {
                panel.Init();
            }
        }
        go.SetActive(true);
        go.transform.SetAsLastSibling();
        if (panel != null)
        {
            panel.OnEnter();
        }
    }

    /// <summary>
    /// Closes a window of the MID or TOP layer: one that UIMgr opened is destroyed, one that was
    /// there from the start is hidden.
    /// </summary>
    public void CloseTopOrMidUI(string name, UILAYER layer)
    {
        Transform open = Layer(layer).Find(name);
        if (open == null)
        {
            return;
        }
        GameObject go = open.gameObject;
        BasePanel panel = go.GetComponent<BasePanel>();
        if (panel != null && go.activeSelf)
        {
            panel.OnExit();
        }
        if (m_Windows.Remove(go))
        {
            Destroy(go);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a lasting panel; onTop puts it in the TOP layer, above every window.
    /// </summary>
    public void OpenDontDestroyPanel(string name, bool onTop)
    {
        BasePanel panel = GetPanel(name, onTop ? m_Top : m_DontDestroy);
        if (panel != null)
        {
            panel.OnEnter();
        }
    }

    public void CloseDontDestroyPanel(string name)
    {
        BasePanel panel;
        if (m_Panels.TryGetValue(name, out panel) && panel != null && panel.gameObject.activeSelf)
        {
            panel.OnExit();
        }
    }

    private void ShowTab(bool show)
    {
        if (show)
        {
            OpenDontDestroyPanel(TabPanelName, false);
        }
        else
        {
            CloseDontDestroyPanel(TabPanelName);
        }
    }

    public void SetBgActive(bool active)
    {
        if (m_Bg != null)
        {
            m_Bg.SetActive(active);
        }
    }
}
