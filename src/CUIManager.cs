/*
 * Keeps the app's UI in three container objects under one canvas and decides what each container
 * holds. Mid and top windows are prefabs loaded from Resources and added as children. Bottom
 * windows go through OpenBottomWindow, which keeps a current and a previous panel, hides the
 * previous one and destroys an older one. Events 604 and 101 from the shared EventManager show or
 * hide the "Tab" mid window and switch the bottom panel by index. Start opens "HomePanel" and
 * "Tab" before registering both listeners, and OnDestroy removes them again.
 */
using UnityEngine;

public class CUIManager : MonoBehaviour
{
    // 单例
    public static CUIManager instance;

    /// <summary>
    /// Picks the container a window is parented under: BottomWindow maps to m_BottomWindow,
    /// MidWindow to m_MidWindow and TopWindow to m_TopWindow.
    /// </summary>
    public enum WindowLayer
    {
        BottomWindow,
        MidWindow,
        TopWindow
    }

    // 主画布
    public Canvas m_MainUICanvas;

    // 底部界面
    public GameObject m_BottomWindow;

    // 中部界面
    public GameObject m_MidWindow;

    // 顶部界面
    public GameObject m_TopWindow;

    /// <summary>
    /// Last index received with event 604. It starts at -1, and a negative value means the Tab
    /// window was closed.
    /// </summary>
    public int mainTabMenuIndex = -1;

    // 上个底部界面
    public GameObject PreBWindow;

    // 当前底部界面
    private GameObject CurrBWindow;
    
    /// <summary>
    /// Filled in Start from EventManager.instance, so EventManager's Awake must have run first. The
    /// same reference is used both to add and to remove the listeners.
    /// </summary>
    private EventManager m_EventManager;


    private void Awake()
    {
        if(instance == null)
        {
            instance = this; 
        }
        if(!m_TopWindow.activeSelf)
        {
            m_TopWindow.SetActive(true);
        }
        if(!m_BottomWindow.activeSelf)
        {
            m_BottomWindow.SetActive(true);
        }
        if (!m_MidWindow.activeSelf)
        {
            m_MidWindow.SetActive(true);
        }
        
    }

    private void Start()
    {
        if(m_EventManager == null)
        {
            m_EventManager = EventManager.instance;
        }
        if (m_MainUICanvas == null)
        {
            m_MainUICanvas = gameObject.GetComponent<Canvas>();
        }

        // CurrBWindow is still null here, so this takes the first-load branch of OpenBottomWindow
        // and simply creates "HomePanel".
        OpenBottomWindow("HomePanel");
        OpenUIWindow("Tab", WindowLayer.MidWindow);
        AddEventListener();
    }

    private void OnDestroy()
    {
        ReMoveEventListener();
    }

    private void AddEventListener()
    {
        m_EventManager.getSyncListenEventManager.AddListener<int>(604, OpenMainTabMenu);
        m_EventManager.getSyncListenEventManager.AddListener<int>(101, MainTabMenuOnChange);
    }

    private void ReMoveEventListener()
    {
        m_EventManager.getSyncListenEventManager.RemoveListener<int>(604, OpenMainTabMenu);
        m_EventManager.getSyncListenEventManager.RemoveListener<int>(101, MainTabMenuOnChange);
    }

    /// <summary>
    /// A value of 0 or more opens "Tab" on the mid layer; a negative value destroys every mid child
    /// named "Tab".
    /// </summary>
    private void OpenMainTabMenu(int index)
    {
        mainTabMenuIndex = index;
        if (index >= 0)
        {
            OpenUIWindow("Tab", WindowLayer.MidWindow);
        }
        else
        {
            CloseUIWindow("Tab", WindowLayer.MidWindow);
        }
    }

    private void MainTabMenuOnChange(int index)
    {
        // Indexes 0 to 3 select the home, course, study-center and user panels; any other value is
        // ignored.
        switch (index)
        {
            case 0:
                OpenBottomWindow("HomePanel");
                break;
            case 1:
                OpenBottomWindow("CorsePanel");
                break;
            case 2:
                OpenBottomWindow("StudyCenterPanel");
                break;
            case 3:
                OpenBottomWindow("UserPanel");
                break;
            default:
                break;
        }
    }

    // 由于Tab和图书目录之间的跳转关系是Tab->图书目录->Tab 所以就不在底层做测试了
    private void OpenBookCatalogWidget()
    {
        CloseUIWindow("Tab", WindowLayer.MidWindow);
        OpenBottomWindow("BookPanel");
    }

    /// <summary>
    /// Looks the prefab up in "AUI" first and "TestUI" second and keeps the first hit. For example,
    /// "HomePanel" loads "AUI/HomePanel" if it exists, otherwise "TestUI/HomePanel", and gives null
    /// if neither exists.
    /// </summary>
    private GameObject LoadGameObject(string name)
    {
        string[] prefabsPath = new string[] { "AUI", "TestUI"};
        GameObject res = null;
        for (int i = 0; i < prefabsPath.Length; i++)
        {
            res = Resources.Load<GameObject>(prefabsPath[i] + "/" + name);
            if (res != null)
            {
                break;
            }
        }
        return res;
    }

    // 底部界面不可重复加载 
    private void CreateUIWindow(string name)
    {
        // CurrBWindow is changed only through this callback, which receives the object
        // UIHelper.AddUIChild creates under the bottom container.
        UIHelper.AddUIChild(LoadGameObject(name), m_BottomWindow,(GameObject obj) => {
            CurrBWindow = obj; 
        });
    }

    /// <summary>
    /// Only the bottom layer checks for an existing window. Mid and top requests add the loaded
    /// prefab without looking for one already there.
    /// </summary>
    public void OpenUIWindow(string name, WindowLayer layer)
    {
        switch (layer)
        {
            case WindowLayer.BottomWindow:
                OpenBottomWindow(name);
                break;
            case WindowLayer.MidWindow:
                UIHelper.AddUIChild(LoadGameObject(name), m_MidWindow);
                break;
            case WindowLayer.TopWindow:
                UIHelper.AddUIChild(LoadGameObject(name), m_TopWindow);
                break;
            default:
                break;
        }
    }

    public void CloseUIWindow(string name, WindowLayer layer)
    {
        Transform transformParent = null;

        switch (layer)
        {
            case WindowLayer.BottomWindow:
                transformParent = m_BottomWindow.transform;
                break;
            case WindowLayer.MidWindow:
                transformParent = m_MidWindow.transform;
                break;
            case WindowLayer.TopWindow:
                transformParent = m_TopWindow.transform;
                break;
        } 

        // An unmatched layer or an empty container leaves nothing to close.
        if(transformParent ==null || transformParent.childCount == 0)
        {
            return;
        }
        // Walks the children from last to first and destroys every direct child whose name equals
        // name exactly, so duplicates all go.
        for (int i = transformParent.childCount - 1; i > -1; i--)
        {
            Transform trans = transformParent.GetChild(i);
            if (trans.gameObject.name == name)
            {
                Destroy(trans.gameObject);
            }
        }
    }

    // 打开界面并返回对应的gameobject(用于特殊处理)
    public GameObject OpenUIWindowGameObject(string name, WindowLayer layer)
    {
        // Stays null for the bottom layer, because OpenBottomWindow returns nothing.
        GameObject GO = null;
        switch (layer)
        {
            case WindowLayer.BottomWindow:
                OpenBottomWindow(name);
                break;
            case WindowLayer.MidWindow:
                GO = UIHelper.AddUIChild(LoadGameObject(name), m_MidWindow);
                break;
            case WindowLayer.TopWindow:
                GO = UIHelper.AddUIChild(LoadGameObject(name), m_TopWindow);
                break;
            default:
                break;
        }
        return GO;
    }

    // 打开底部界面的逻辑前提是 界面表在本地(可自行添加) -- 一个界面只能存在一个
    public void OpenBottomWindow(string window)
    {
        //第一次加载当前界面赋值给当前界面
        if(CurrBWindow ==null)
        {
            CreateUIWindow(window);
            return; 
        }

        // Opening the panel that is already current does nothing.
        if(window.CompareTo(CurrBWindow.name.ToString())== 0 )
        {
            return;
        }

        //第二次加载 现在界面赋值给上个界面 并且加载新界面赋值给 现在界面 将上一个界面隐藏
        if(PreBWindow == null)
        {
            PreBWindow = CurrBWindow;
            CreateUIWindow(window);
            PreBWindow.gameObject.SetActive(false);
            return;
        }

        //第二次之后再加载 判断该界面跟之前加载该界面名字是否相同 相同将上个界面和现在界面做交换 将现在界面隐藏 将交换后的现在界面开启
        if (window.CompareTo(PreBWindow.name.ToString()) == 0)
        {
            ExchangeWindow();
            return;
        }

        //否则加载的界面不在前两者之内则将上个界面摧毁 将现在界面赋值给上个界面 加载新界面赋值给现在界面
        Object.DestroyImmediate(PreBWindow,true);
        PreBWindow = CurrBWindow;
        CreateUIWindow(window);

        //隐藏上个界面 开启现在界面
        if (PreBWindow != null)
        {
            PreBWindow.SetActive(false);
        }
        if (CurrBWindow != null)
        {
            CurrBWindow.SetActive(true);
        }
    }

    // 所有界面只能展示一个的情况下 将现在界面和上个界面互相交换
    public void ExchangeWindow()
    {
        // Without a previous panel there is nothing to swap with. Example: with Pre Home hidden
        // and Curr Course shown, the swap makes Curr Home and shown, and Pre Course and hidden.
        if(PreBWindow ==null)
        {
            return;
        }
        GameObject m_tempGameObg = PreBWindow;
        PreBWindow = CurrBWindow;
        CurrBWindow = m_tempGameObg;

        PreBWindow.SetActive(false);
        CurrBWindow.SetActive(true);
        Debug.Log("当前界面与上个界面做交换");
    }

    /// <summary>
    /// Maps PreBWindow's name back to a tab index and passes it to OpenMainTabMenu; PreBWindow must
    /// be set, since its name is read directly. "BookPanel" also raises event 3003. It and any
    /// unknown name leave index at -1, which closes "Tab".
    /// </summary>
    private void OpenTab()
    {
      int index = -1;
      EventManager eventManager= EventManager.instance; 
      switch (PreBWindow.name)
      {
           case "HomePanel":
                index = 0;
                break;
           case "CorsePanel":
                index = 1;
                break;
           case "StudyCenterPanel":
                index = 2;
                break;
           case "UserPanel":
                index = 3;
                break;
           case "BookPanel":
                eventManager.getSyncListenEventManager.NotifyListenerHasChange(3003);   
                break;
       }
       OpenMainTabMenu(index);
    }
}
