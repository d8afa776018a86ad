/*
 * A Unity UI panel that shows one knowledge point of a book, with quit, voice, move, rotate and
 * collect controls and a set of sub-views (calendar, icon, temperature, rainfall) swapped in
 * place. OnEnter requests the current book's data, and ResolverTest turns its chapters into a flat
 * list of leaf entries and finds where the current knowledge ID sits, so the previous/next buttons
 * can step through that list. Other parts talk to it only through numbered EventMgr events, which
 * show, enable and rename the previous/next-article buttons and toggle the answer-mode controls;
 * it raises numbered events when clicked. Listeners are added in Awake and removed in OnDestroy.
 * nowObj and nowAnimathion track the visible sub-view and animation.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class KnowleageWindowScience : BasePanel
{
    public RectTransform handleRect;
    public Button btnQuit;
    public Toggle togVoice;
    public Toggle togMove;
    public Toggle togRotat;
    public Toggle togCollect;
    public Text txKnowlegaeName;
    public GameObject mainObj, calendarObj, iconObj, temperatureObj, rainfallObj;
    /// <summary>
    /// Each view switch deactivates this object before replacing it, so it must always point at the
    /// sub-view currently shown.
    /// </summary>
    private GameObject nowObj;
    public Button calendar, icon, temperature, rainfall, back1;
    public GameObject Animathion01, Animathion02, Animathion03;
    /// <summary>
    /// Tracked the same way as nowObj; each switch deactivates it first, so it must always be a
    /// valid object.
    /// </summary>
    private GameObject nowAnimathion;
    public Sprite _sprite1, _sprite2;
    public Image collImg;
    public Sprite _collectSpr;
    public Sprite _unCollectSpr;
    public Image image;
    public Button btnPre, btnNext;//用来切换当前书本中的上/下一个知识点
    /// <summary>
    /// Position of the current knowledge point in knowleagelist. ResolverTest assigns it only when
    /// it finds a matching ID and never resets it when the list is cleared.
    /// </summary>
    [SerializeField] private int Index = -1;
    /// <summary>
    /// Leaf entries of the current book in chapter order, rebuilt by ResolverTest from each book
    /// response.
    /// </summary>
    [SerializeField] private List<IDataInterface> knowleagelist = new List<IDataInterface>();

    public Button btnPrevPanel;
    public Button btnNextPanel;

    public RectTransform leftMenus;


    protected override void Awake()
    {
        base.Awake();

        AddPNBtnsListener();

        // Both article buttons start hidden after the listeners exist; they appear only when event
        // 3050 or 3051 arrives carrying true.
        ShowPrevPanelBtn(false);
        ShowNextPanelBtn(false);

        // These must be set before any view button is clicked, because every click handler calls
        // SetActive on them.
        nowObj = mainObj;
        nowAnimathion=Animathion01;
    }


    /// <summary>
    /// 添加上下篇按钮监听
    /// </summary>
    private void AddPNBtnsListener() {
        //显示上一篇按钮
        EventMgr.GetInst().AddEventListener<bool>(3050, ShowPrevPanelBtn);
        //设置上一篇按钮状态
        EventMgr.GetInst().AddEventListener<bool>(3054, SetPrevPanelBtnState);
        //设置上一篇按钮名称
        EventMgr.GetInst().AddEventListener<string>(3056, SetPrevPanelBtnName);

        //显示下一篇按钮
        EventMgr.GetInst().AddEventListener<bool>(3051, ShowNextPanelBtn);
        //设置下一篇按钮状态
        EventMgr.GetInst().AddEventListener<bool>(3055, SetNextPanelBtnState);
        //设置下一篇按钮名称
        EventMgr.GetInst().AddEventListener<string>(3057, SetNextPanelBtnName);

        //是否显示答题背景
        EventMgr.GetInst().AddEventListener<bool>(3080, ShowQABg);

        // The article buttons change nothing here; they only raise 3052 or 3053, and the handler
        // of that event decides what loads.
        btnPrevPanel.onClick.AddListener(() =>
        {
            EventMgr.GetInst().EventTrigger(3052);
        });

        btnNextPanel.onClick.AddListener(() =>
        {
            EventMgr.GetInst().EventTrigger(3053);
        });

        // The calendar view restarts Animathion01 and swaps its button set: calendar and icon
        // hide, while temperature, rainfall and back1 appear.
        calendar.onClick.AddListener(() =>
        {
            nowAnimathion.SetActive(false);
            nowAnimathion = Animathion01;
            nowAnimathion.SetActive(true);
            nowObj.SetActive(false);
            calendarObj.SetActive(true);
            nowObj = calendarObj;

            calendar.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            temperature.gameObject.SetActive(true);
            rainfall.gameObject.SetActive(true);

            back1.gameObject.SetActive(true);
        });

        // Unlike calendar, this swaps only the view and leaves the animation and the button set as
        // they were.
        icon.onClick.AddListener(() =>
        {
            nowObj.SetActive(false);
            iconObj.SetActive(true);
            nowObj = iconObj;
        });

        back1.onClick.AddListener(() =>
        {
            // The tracker is reset to Animathion01 without activating it, so the main view shows
            // no animation until calendar is clicked again.
            nowAnimathion.SetActive(false);
            nowAnimathion = Animathion01;
            nowObj.SetActive(false);
            mainObj.SetActive(true);
            nowObj = mainObj;

            calendar.gameObject.SetActive(true);
            icon.gameObject.SetActive(true);
            temperature.gameObject.SetActive(false);
            rainfall.gameObject.SetActive(false);

            back1.gameObject.SetActive(false);
        });

        // Temperature and rainfall swap both the animation and the view but keep the button set
        // that calendar configured, so back1 stays available.
        temperature.onClick.AddListener(() =>
        {
            nowAnimathion.SetActive(false);
            nowAnimathion = Animathion02;
            nowAnimathion.SetActive(true);
            nowObj.SetActive(false);
            temperatureObj.SetActive(true);
            nowObj = temperatureObj;
        });

        rainfall.onClick.AddListener(() =>
        {
            nowAnimathion.SetActive(false);
            nowAnimathion = Animathion03;
            nowAnimathion.SetActive(true);
            nowObj.SetActive(false);
            rainfallObj.SetActive(true);
            nowObj = rainfallObj;
        });

    }

    /// <summary>
    /// Only the EventMgr subscriptions are removed, using the same IDs and methods that were added;
    /// the button click listeners are not.
    /// </summary>
    private void RemovePNBtnsListener() {
        //显示上一篇按钮
        EventMgr.GetInst().RemoveEventListener<bool>(3050, ShowPrevPanelBtn);
        //设置上一篇按钮状态
        EventMgr.GetInst().RemoveEventListener<bool>(3054, SetPrevPanelBtnState);
        //设置上一篇按钮名称
        EventMgr.GetInst().RemoveEventListener<string>(3056, SetPrevPanelBtnName);

        //显示下一篇按钮
        EventMgr.GetInst().RemoveEventListener<bool>(3051, ShowNextPanelBtn);
        //设置下一篇按钮状态
        EventMgr.GetInst().RemoveEventListener<bool>(3055, SetNextPanelBtnState);
        //设置下一篇按钮名称
        EventMgr.GetInst().RemoveEventListener<string>(3057, SetNextPanelBtnName);

        //是否显示答题背景
        EventMgr.GetInst().RemoveEventListener<bool>(3080, ShowQABg);
    }

    /// <summary>
    /// 是否显示答题背景
    /// </summary>
    private void ShowQABg(bool b) {
        //语音
        togVoice.gameObject.SetActive(b);
        //移动
        togMove.gameObject.SetActive(b);
        //旋转
        togRotat.gameObject.SetActive(b);
    }

    /// <summary>
    /// 显示上一篇按钮
    /// </summary>
    /// <param name="b"></param>
    private void ShowPrevPanelBtn(bool b)
    {
        btnPrevPanel.gameObject.SetActive(b);
    }

    /// <summary>
    /// 设置上一篇按钮状态
    /// </summary>
    /// <param name="b"></param>
    private void SetPrevPanelBtnState(bool b)
    {
        // Disabling the Button component stops it responding while it stays visible, unlike
        // ShowPrevPanelBtn, which hides the whole object.
        btnPrevPanel.enabled = b;
    }

    /// <summary>
    /// 设置上一篇按钮名称
    /// </summary>
    /// <param name="n"></param>
    private void SetPrevPanelBtnName(string n)
    {
        // GetComponentInChildren checks the button itself and then its children and takes the
        // first Text found.
        btnPrevPanel.GetComponentInChildren<Text>().text = n;
    }

    /// <summary>
    /// 显示下一篇按钮
    /// </summary>
    /// <param name="b"></param>
    private void ShowNextPanelBtn(bool b)
    {
        btnNextPanel.gameObject.SetActive(b);
    }

    /// <summary>
    /// 设置下一篇按钮状态
    /// </summary>
    /// <param name="b"></param>
    private void SetNextPanelBtnState(bool b)
    {
        btnNextPanel.enabled = b;
    }

    /// <summary>
    /// 设置下一篇按钮名称
    /// </summary>
    /// <param name="n"></param>
    private void SetNextPanelBtnName(string n)
    {
        btnNextPanel.GetComponentInChildren<Text>().text = n;
    }

    protected override void Start()
    {
        base.Start();

        btnQuit.onClick.AddListener(() =>
        {
            // Event 3003 is raised before leaving, as NewPoint also does. The panel pushed next
            // depends on how the knowledge point was entered, and any other entry type pushes
            // nothing.
            EventMgr.GetInst().EventTrigger(3003);
            switch (CUserInfoManager.instance.m_RecordEnterKnowledgeType)
            {
                //跳转到目录界面
                case eRecordEnterKnowledgeType.eClass:
                    MonoSingleton<UIMgr>.GetInst().PushPanel("CatalogPanel", true);
                    EventMgr.GetInst().EventTrigger<bool>(709, true);
                    break;
                //跳转到主页界面
                case eRecordEnterKnowledgeType.eHome:
                    MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr, true);
                    break;
                //跳转到搜索结果界面
                case eRecordEnterKnowledgeType.eSearch:
                    MonoSingleton<UIMgr>.GetInst().PushPanel("SearchPanel", true);
                    break;
                default:
                    break;
            }

            //离开知识点通知后台
            PostMgr.GetInst().EndReadBook(CUserInfoManager.instance.m_CurrKID);

            //离开知识点结束数据记录
            DataRecordPoint.GetInst().EndRecord(DataRecordPoint.GetInst().StartRecordId);
        });


        togVoice.onValueChanged.AddListener((value) =>
        {
            // OnEnter repeats this sprite choice, so the icon matches the toggle after the panel
            // reopens.
            image.sprite = value ? _sprite1 : _sprite2;
            EventMgr.GetInst().EventTrigger(3009);
        });


        // Collecting only swaps the icon sprite; no request is sent from this code.
        togCollect.onValueChanged.AddListener(Collect);

        // These run before the move and rotate listeners are attached, so they set the toggles
        // without writing ckCameraActionType.
        togRotat.isOn = true;
        togMove.isOn = false;

        togMove.onValueChanged.AddListener((isOn) =>
        {
            // Only turning a toggle on writes the mode. Turning one off writes nothing, so the
            // mode keeps whatever the other toggle last set.
            if (isOn)
            {
                CKnowledgeManager.instance.ckCameraActionType = 2;
            }
                
        });
        togRotat.onValueChanged.AddListener((isOn) =>
        {
            if (isOn)
            {
                CKnowledgeManager.instance.ckCameraActionType = 1;
            }
        });

        //上一个
        btnPre.onClick.AddListener(() =>
        {
            // Index 0, or -1 when the current ID was not in the list, stops here with the tip.
            if (Index <= 0)
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("当前知识点为第一个知识点！");
                return;
            }
            Index--;
            NewPoint();
        });
        //下一个
        btnNext.onClick.AddListener(() =>
        {
            // Next wraps from the last entry to the first, while previous stops at the first with
            // a tip, so stepping is asymmetric. An empty book list does nothing; if the current ID
            // was never found, Index stays -1 and the next press moves to the first entry.
            if (knowleagelist.Count == 0)
            {
                return;
            }
            if (Index == knowleagelist.Count - 1)
            {
                Index = 0;
            }
            else
            {
                Index++;
            }
            NewPoint();
        });
    }

    /// <summary>
    /// 换一个知识点
    /// </summary>
    void NewPoint()
    {
        // A non-free entry stops here with a purchase tip before this method changes any state.
        if (!knowleagelist[Index].FREE)
        {
            MonoSingleton<CommonTips>.GetInst().TipKnowleage("您想查看的知识点\n需要购买才能查看!");
            return;
        }
        //清空屏幕横向
        CGameManager.instance.isScreenOrientation = false;
        EventMgr.GetInst().EventTrigger(3003);
        PostMgr.GetInst().EndReadBook(CUserInfoManager.instance.m_CurrKID);
        // Event 3001 carries the new ID; m_CurrKID and the title are updated right after.
        EventMgr.GetInst().EventTrigger<int>(3001, knowleagelist[Index].ID);

        CUserInfoManager.instance.m_CurrKID = knowleagelist[Index].ID;

        txKnowlegaeName.text = knowleagelist[Index].NAME;
        // The listeners are attached by now, so setting isOn fires them when the value actually
        // changes, which restores rotate mode (1).
        togRotat.isOn = true;
        togMove.isOn = false;

        //查阅新知识点结束数据记录
        DataRecordPoint.GetInst().EndRecord(DataRecordPoint.GetInst().StartRecordId);

        //切换知识点开始数据记录
        DataRecordPoint.GetInst().StartRecord(eDataRecordPageType.知识点界面, "上/下一篇进入知识点_" + knowleagelist[Index].NAME, knowleagelist[Index].ID, true, false);
    }


    public override void OnEnter()
    {
        base.OnEnter();
        // Same reset as in NewPoint: with listeners attached, a change here writes the camera mode
        // back to rotate.
        togRotat.isOn = true;
        togMove.isOn = false;
        image.sprite = togVoice.isOn ? _sprite1 : _sprite2;

        //去请求当前书本下的所有知识点
        PostMgr.GetInst().GetBookInfo(CUserInfoManager.instance.m_CurrBID, ResolverTest);
    }


    private void OnDestroy()
    {
        // Unsubscribes the EventMgr listeners that Awake added.
        RemovePNBtnsListener();
    }


    private void Collect(bool value)
    {
        if (value)
        {
            collImg.sprite = _collectSpr;
        }
        else
        {
            collImg.sprite = _unCollectSpr;
        }
    }

    private void ResolverTest(JsonData json)
    {
        // The list is cleared before the code is checked, so a failed response leaves it empty.
        // Next then does nothing, and previous shows its tip only if Index is 0 or less.
        knowleagelist.Clear();

        //知识点信息状态码
        int code;
        // If int.TryParse fails, code becomes 0, which is the same as the success value.
        int.TryParse(json.TryParse("code"), out code);

        //成功
        if (code == 0)
        {
            //解析知识点信息（最外层节点，用于层级）
            BookInfo bookInfo = json["data"].GetBookInfo();

            // Chapters are walked to at most two levels. Example: a chapter with lessons L1
            // (LastNode) and L2 (not LastNode, holding K1 as a leaf and K2 not a leaf) yields [L1,
            // K1]; K2 is dropped and deeper levels are never visited.
            int a = bookInfo.Chapter.Count;
            for (int i = 0; i < a; i++)
            {
                ChapterInfo chapterInfo = bookInfo.Chapter[i].GetChapterInfo();

                for (int j = 0; j < chapterInfo.Linfos.Count; j++)
                {
                    if (chapterInfo.Linfos[j].LastNode)
                    {
                        knowleagelist.Add(chapterInfo.Linfos[j]);
                    }
                    else
                    {
                        LessonInfo lessonInfo = chapterInfo.Linfos[j];
                        for(int k = 0;k < lessonInfo.KInfos.Count; k++)
                        {
                            if (lessonInfo.KInfos[k].LastNode)
                            {
                                knowleagelist.Add(lessonInfo.KInfos[k]);
                            }
                        }
                    }
                }
            }

            // The first entry matching m_CurrKID wins. If none matches, Index and the title keep
            // their earlier values.
            for (int i = 0; i < knowleagelist.Count; i++)
            {
                if (knowleagelist[i].ID == CUserInfoManager.instance.m_CurrKID)
                {
                    Index = i;
                    txKnowlegaeName.text = knowleagelist[i].NAME;
                    break;
                }
            }
        }
        else
        {
            // On failure only a tip is shown, and the cleared list stays empty.
            MonoSingleton<CommonTips>.GetInst().ShowTips("数据解析失败");
        }
    }
}
