/*
 * Runs the knowledge-point viewer. OnEnter requests the current book, and ResolverTest flattens
 * its chapters into a list of leaf items and points Index at the entry for the current knowledge
 * ID. The previous and next buttons move Index, and NewPoint then ends reading and recording for
 * the old point, announces the new ID and starts a new record. Other code shows, names and enables
 * the panel buttons and the QA toggles through EventMgr events that are registered in Awake and
 * removed in OnDestroy. The toggles set voice, the collect icon and the camera move or rotate
 * mode.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class KnowleageWindow : BasePanel
{
    public RectTransform handleRect;
    public Button btnQuit;
    public Toggle togVoice;
    public Toggle togMove;
    public Toggle togRotat;
    public Toggle togCollect;
    public Text txKnowlegaeName;
    public Sprite _sprite1;
    public Sprite _sprite2;
    public Image image;
    public Sprite _collectSpr;
    public Sprite _unCollectSpr;
    public Image collImg;
    public Button btnPre;
    public Button btnNext;
    public Button btnPrevPanel, btnNextPanel;
    public RectTransform leftMenus;

    /// <summary>
    /// -1 until ResolverTest finds the current ID; after that, only the buttons and NewPoint change
    /// it.
    /// </summary>
    [SerializeField]
    int Index = -1;

    [SerializeField]
    List<IDataInterface> knowleagelist = new List<IDataInterface>();

    /// <summary>
    /// Records the last direction moved, so NewPoint can step back when the target item is locked.
    /// </summary>
    enum KnowIndex
    {
        Pre,
        Next,
    }

    KnowIndex knowIndex;

    /// <summary>
    /// Listeners go in during Awake so events can arrive before Start, and both panel buttons start
    /// hidden until an event shows them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        AddPNBtnsListener();
        ShowPrevPanelBtn(false);
        ShowNextPanelBtn(false);
    }

    private void AddPNBtnsListener()
    {
        Singleton<EventMgr>.GetInst()
            .AddEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_PREVPANELBTN, ShowPrevPanelBtn);
        Singleton<EventMgr>.GetInst()
            .AddEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETSTATE_PREVPANELBTN, SetPrevPanelBtnState);
        Singleton<EventMgr>.GetInst()
            .AddEventListener<string>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETNAME_PREVPANELBTN, SetPrevPanelBtnName);

        Singleton<EventMgr>.GetInst()
            .AddEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_NEXTPANELBTN, ShowNextPanelBtn);
        Singleton<EventMgr>.GetInst()
            .AddEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETSTATE_NEXTPANELBTN, SetNextPanelBtnState);
        Singleton<EventMgr>.GetInst()
            .AddEventListener<string>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETNAME_NEXTPANELBTN, SetNextPanelBtnName);
        Singleton<EventMgr>.GetInst().AddEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_QABG, ShowQABg);

        // These buttons only raise events; whoever listens handles the actual move.
        btnPrevPanel.onClick.AddListener(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger(EventTypes.EVENT_KNOWLEGDE_PANEL_ON_PREVPANELBTN_CLICK);
        });
        btnNextPanel.onClick.AddListener(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger(EventTypes.EVENT_KNOWLEGDE_PANEL_ON_NEXTPANELBTN_CLICK);
        });
    }

    /// <summary>
    /// Each removal mirrors a registration in AddPNBtnsListener with the same method.
    /// </summary>
    private void RemovePNBtnsListener()
    {
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_PREVPANELBTN, ShowPrevPanelBtn);
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETSTATE_PREVPANELBTN, SetPrevPanelBtnState);
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<string>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETNAME_PREVPANELBTN, SetPrevPanelBtnName);

        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_NEXTPANELBTN, ShowNextPanelBtn);
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETSTATE_NEXTPANELBTN, SetNextPanelBtnState);
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<string>(EventTypes.EVENT_KNOWLEGDE_PANEL_SETNAME_NEXTPANELBTN, SetNextPanelBtnName);
        Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_QABG, ShowQABg);
    }

    /// <summary>
    /// Shows or hides the voice, move and rotate toggles together; the collect toggle is not
    /// affected.
    /// </summary>
    void ShowQABg(bool b)
    {
        togVoice.gameObject.SetActive(b);
        togMove.gameObject.SetActive(b);
        togRotat.gameObject.SetActive(b);
    }

    private void ShowPrevPanelBtn(bool b)
    {
        btnPrevPanel.gameObject.SetActive(b);
    }

    /// <summary>
    /// Switches the Button component itself, so the button stays visible but stops handling clicks
    /// while off; interactable is left unchanged.
    /// </summary>
    private void SetPrevPanelBtnState(bool b)
    {
        btnPrevPanel.enabled = b;
    }

    /// <summary>
    /// Assumes the button has a Text child (found while the button is hidden too); if it has none,
    /// GetComponentInChildren returns null and the assignment throws.
    /// </summary>
    private void SetPrevPanelBtnName(string n)
    {
        btnPrevPanel.GetComponentInChildren<Text>(true).text = n;
    }

    private void ShowNextPanelBtn(bool b)
    {
        btnNextPanel.gameObject.SetActive(b);
    }

    private void SetNextPanelBtnState(bool b)
    {
        btnNextPanel.enabled = b;
    }

    /// <summary>
    /// Same lookup as SetPrevPanelBtnName, including inactive children.
    /// </summary>
    private void SetNextPanelBtnName(string n)
    {
        btnNextPanel.GetComponentInChildren<Text>(true).text = n;
    }

    protected override void Start()
    {
        base.Start();
        // Quitting also ends the reading and the record that were started for the current knowledge point.
        btnQuit.onClick.AddListener(() =>
        {
            Utils.Quit();
            Singleton<DataRecordPoint>.GetInst().EndRecord(Singleton<DataRecordPoint>.GetInst().StartRecordId);
            Singleton<PostMgr>.GetInst().EndReadBook(CUserInfoManager.instance.m_CurrKID);
        });

        togVoice.onValueChanged.AddListener((bool value) =>
        {
            image.sprite = value ? _sprite1 : _sprite2;
            CUserInfoManager.instance.IsOpenVoice = value;
            Singleton<EventMgr>.GetInst().EventTrigger(EventTypes.EVENT_START_KNOWPOINT_VOICE);
        });

        // This runs after the listener is added, so if the value changes it also swaps the sprite,
        // writes IsOpenVoice back and raises the voice event.
        togVoice.isOn = CUserInfoManager.instance.IsOpenVoice;

        togCollect.onValueChanged.AddListener(Collect);

        // These are set before the move and rotate listeners are added, so they change no camera
        // type here. Each listener acts only when its toggle turns on.
        togRotat.isOn = true;
        togMove.isOn = false;

        togMove.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                CKnowledgeManager.instance.ckCameraActionType = CRecvMsg2Web.PanelType.Move;
            }
        });

        togRotat.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                CKnowledgeManager.instance.ckCameraActionType = CRecvMsg2Web.PanelType.Rotaion;
            }
        });

        btnPre.onClick.AddListener(() =>
        {
            // Index 0, or -1 when the current ID was not in the list, stops here with the tip.
            if (Index <= 0)
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("当前知识点为第一个知识点！", true);
                return;
            }

            Index--;
            knowIndex = KnowIndex.Pre;
            NewPoint();
        });

        btnNext.onClick.AddListener(() =>
        {
            // An empty list does nothing; if the current ID was never found, Index stays -1 and
            // the next press moves to the first item.
            if (knowleagelist.Count == 0)
            {
                return;
            }
            // Next wraps but Pre does not; for example, with 5 items, Next from index 4 goes to 0.
            if (Index == knowleagelist.Count - 1)
            {
                Index = 0;
            }
            else
            {
                Index++;
            }

            knowIndex = KnowIndex.Next;
            NewPoint();
        });
    }

    void NewPoint()
    {
        VLog.LogError("veldalix-knowleagelist[Index].FREE---" + knowleagelist[Index].FREE);
        // In H5 builds, items flagged FREE cannot be opened. Index is moved back by one against
        // knowIndex (Pre adds 1, Next subtracts 1). After a Next that wrapped from the last item
        // to 0, this goes back to the last index.
        if (knowleagelist[Index].FREE && CGameManager.instance.isH5)
        {
            // For example, a Pre from 3 lands on 2; if item 2 is locked, Index returns to 3 and
            // nothing else changes.
            Index = (int) knowIndex == 0 ? Index + 1 : (Index == 0 ? knowleagelist.Count - 1 : Index - 1);
            MonoSingleton<CommonTips>.GetInst().TipKnowleage("您想查看的知识点\n需要购买才能查看!");
            return;
        }

        CGameManager.instance.isScreenOrientation = false;
        Singleton<EventMgr>.GetInst().EventTrigger(EventTypes.EVENT_CLOSE_BROWSER);
        obterix.VUnityInstance<Main_H5_win>.Instance.ToggleBrowser(false);
        // EndReadBook must run before m_CurrKID is replaced below, so it ends reading for the
        // point being left.
        Singleton<PostMgr>.GetInst().EndReadBook(CUserInfoManager.instance.m_CurrKID);

        Singleton<EventMgr>.GetInst()
            .EventTrigger<int>(EventTypes.EVENT_ENTER_KNOWLEAGE, knowleagelist[Index].ID);

        // m_CurrKID is updated only after the enter event has been raised.
        CUserInfoManager.instance.m_CurrKID = knowleagelist[Index].ID;
        txKnowlegaeName.text = knowleagelist[Index].NAME;

        // Resets to rotate mode; now that the listeners exist, turning togRotat on sets the camera
        // type to Rotaion.
        togRotat.isOn = true;
        togMove.isOn = false;
        // The old record ends before the new one starts, keeping one open record per viewed point.
        Singleton<DataRecordPoint>.GetInst().EndRecord(Singleton<DataRecordPoint>.GetInst().StartRecordId);
        //启动新知识点的记录
        Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.知识点界面, "上/下一篇进入知识点_" + knowleagelist[Index].NAME,
            knowleagelist[Index].ID);


    }

    public override void OnEnter()
    {
        base.OnEnter();

        togRotat.isOn = true;
        togMove.isOn = false;

        togVoice.isOn = CUserInfoManager.instance.IsOpenVoice;
        // The sprite is set directly because assigning an unchanged isOn raises no event.
        image.sprite = togVoice.isOn ? _sprite1 : _sprite2;
        VLog.LogError("CUserInfoManager.instance.m_CurrBID--" + CUserInfoManager.instance.m_CurrBID);
        // Requested on every entry; the list is rebuilt only when the reply arrives.
        Singleton<PostMgr>.GetInst().GetBookInfo(CUserInfoManager.instance.m_CurrBID,
            delegate(JsonData json) { ResolverTest(json); });
    }

    void OnDestroy()
    {
        RemovePNBtnsListener();
    }

    void Collect(bool value)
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

    void ResolverTest(JsonData json)
    {
        // Cleared before the code is checked, so a failed reply leaves the list empty and Next
        // does nothing.
        knowleagelist.Clear();
        int code;
        int.TryParse(json.TryParse("code"), out code);
        if (code != 0)
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips("数据解析失败", true);
            return;
        }

        JsonData data = json["data"];
        BookInfo binfos = data.GetBookInfo();

        int count2 = binfos.Chapter.Count;
        // Leaf lessons are added directly; otherwise only leaf knowledge items one level down are
        // added. For example, lesson A (leaf) and lesson B with K1 (leaf) and K2 (not leaf) give
        // [A, K1].
        for (int i = 0; i < count2; i++)
        {
            ChapterInfo cinfos = binfos.Chapter[i].GetChapterInfo();
            VLog.LogError("cinfo_.Linfos.Count=---" + cinfos.Linfos.Count);
            for (int j = 0; j < cinfos.Linfos.Count; j++)
            {
                if (cinfos.Linfos[j].LastNode)
                {
                    knowleagelist.Add(cinfos.Linfos[j]);
                }
                else
                {
                    LessonInfo sflinfo = cinfos.Linfos[j];
                    for (int z = 0; z < sflinfo.KInfos.Count; z++)
                    {
                        if (sflinfo.KInfos[z].LastNode)
                        {
                            knowleagelist.Add(sflinfo.KInfos[z]);
                        }
                    }
                }
            }
        }

        VLog.LogError("knowleagelist.Count--3" + knowleagelist.Count);

        // The first matching ID sets Index and the title; with no match, Index keeps its earlier
        // value.
        for (int i = 0; i < knowleagelist.Count; i++)
        {
            if (knowleagelist[i].ID == CUserInfoManager.instance.m_CurrKID)
            {
                Index = i;
                VLog.LogError("knowleagelist[i].NAME--3" + knowleagelist[i].NAME);
                txKnowlegaeName.text = knowleagelist[i].NAME;
                break;
            }
        }
    }
}
