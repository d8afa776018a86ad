///--------------------------------------------------------------
/// Description: 连线拖动题
///--------------------------------------------------------------

using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQASubjectConnect : CKnowledgeQAPanelBase
{
    //默认解答文字，图片
    public Button btnSubmit;
    public Image image;
    public Image bgImage;
    public Text subText;
    /// <summary>
    /// The submit button's label. It shows "提交" or "重置", while the actual state lives in isSub.
    /// </summary>
    private Text sText;

    /// <summary>
    /// Templates that Create clones for type "2" (slot) and type "1" (draggable) items.
    /// </summary>
    public GameObject slot;
    public GameObject drop;

    /// <summary>
    /// True means the next press grades the panel. False means the next press resets it.
    /// </summary>
    private bool isSub = true;
    /// <summary>
    /// Starts true and is cleared by any wrong slot during Submit. It is set back to true right
    /// after the result is reported.
    /// </summary>
    private bool isTrue = true;

    private List<Slot> slots = new List<Slot>();
    private List<Drop> drops = new List<Drop>();
    /// <summary>
    /// Running total of values received through CanSubmit. It is zeroed by ResetPanel.
    /// </summary>
    private int count = 0;

    private JsonData data;
    /// <summary>
    /// sText is fetched here and is written by InitView, so Awake must have run before InitView.
    /// The CanSubmit registration is undone in OnDestroy.
    /// </summary>
    private void Awake()
    {
        sText = btnSubmit.GetComponentInChildren<Text>();
        btnSubmit.onClick.AddListener(Submit);
        CKEventManager.instance.AddKEvent(CanSubmit);
    }

    protected override void InitView()
    {
        base.InitView();

        sText.text = "提交";

        JsonData js = null;
        // Items are read from "data" when that key exists, and otherwise from "classifysubject".
        if (!((IDictionary)jsonData).Contains("data"))
        {
            js = jsonData["classifysubject"];
        }
        else
        {
            js = jsonData["data"];
        }
        data = js;
        // Each item is copied field by field into a GridDropInfo and dispatched on its "type".
        for (int i = 0; i < data.Count; i++)
        {
            GridDropInfo info = new GridDropInfo();
            info.id = data[i].TryParse("id");
            info.content = data[i].TryParse("content");
            info.img = data[i].TryParse("img");
            info.option_id = data[i].TryParse("option_id");
            info.idList = data[i].TryParse("idList");
            info.answer = data[i].TryParse("answer");
            info.type = data[i].TryParse("type");
            info.pos = data[i].TryParse("pos");
            info.size = data[i].TryParse("size");
            Create(info);
        }
    }


    protected override void OnEnable()
    {
        // Each time the panel is shown, it goes back to its ungraded state.
        base.OnEnable();
        ResetPanel();
    }
    /// <summary>
    /// 提交
    /// </summary>
    void Submit()
    {
        if (isSub)
        {
            // Every slot reveals its answer. A single wrong slot makes the whole panel count as
            // wrong.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].ShowAnswer();
                if (!slots[i].isTrue)
                {
                    isTrue = false;
                }
            }
            // Draggables are disabled after grading, and ResetPanel enables them again.
            foreach (Drop d in drops)
            {
                d.enabled = false;
            }
            Debug.LogError(isTrue);
           
            // One result is reported for the whole panel, under the id of the first item.
            Singleton<PostMgr>.GetInst().AnswerSubjects((string)data[0]["id"], isTrue, null);
            

            isSub = false;
            isTrue = true;
            sText.text = "重置";
        }
        else
        {
            ResetPanel();
        }
    }

    void Create(GridDropInfo info)
    {
        // The type codes are "1" for draggable text, "2" for a slot, "3" for a picture with
        // caption, and "4" for the background. Any other value creates nothing.
        switch (info.type)
        {
            //文字
            case "1":
                GameObject txt = UIHelper.AddUIChild(drop, gameObject);
                txt.GetComponent<Drop>().Init(info);
                drops.Add(txt.GetComponent<Drop>());
                // Draggables get option_id appended to their name, while slots get idList.
                txt.name += info.option_id;
                SetPosAndSize(info, txt);
                txt.SetActive(true);
                break;
            //占位
            case "2":
                GameObject s = UIHelper.AddUIChild(slot, gameObject);
                // The Slot component may sit on a child of the template, so it is looked up in
                // children.
                s.GetComponentInChildren<Slot>().Init(info);
                slots.Add(s.GetComponentInChildren<Slot>());
                s.name += info.idList;
                SetPosAndSize(info, s);
                s.SetActive(true);
                break;
            //图片
            case "3":
                subText.text = info.content;
                image.gameObject.SetActive(false);
                // The picture stays hidden until its sprite arrives. On success it moves to the
                // first sibling position, so it draws behind the other items, and only then gets
                // its position and size.
                Singleton<NetworkMgr>.GetInst().GetSprite(info.img, (isSuccess, msg, sprite) =>
                {
                    if (isSuccess)
                    {
                        image.sprite = sprite;
                        image.SetNativeSize();
                        image.gameObject.transform.SetAsFirstSibling();
                        SetPosAndSize(info, image.gameObject);
                        image.gameObject.SetActive(true);
                    }
                    else
                    {
                        Debug.Log("加载图片出错");
                    }
                });
                break;
            //底图
            case "4":
                // Only the sprite changes, so the background keeps its layout. On failure the old
                // sprite stays.
                Singleton<NetworkMgr>.GetInst().GetSprite(info.img, (isSuccess, msg, sprite) =>
                {
                    if (isSuccess)
                    {
                        bgImage.sprite = sprite;
                    }
                    else
                    {
                        Debug.Log("加载图片出错");
                    }
                });
                break;
        }
    }

    private void SetPosAndSize(GridDropInfo info, GameObject go)
    {
        // pos must be "x,y", and a full-width comma is accepted. For example, "120，-40" gives
        // (120,-40). Any other number of parts leaves the position untouched, and a part that does
        // not parse becomes 0.
        string[] strPos = info.pos.Replace('，', ',').Split(',');
        if (strPos.Length == 2)
        {
            float.TryParse(strPos[0], out info.m_UIPos.x);
            float.TryParse(strPos[1], out info.m_UIPos.y);
            go.GetComponent<RectTransform>().anchoredPosition = info.m_UIPos;
        }
        // size follows the same rule and sets sizeDelta.
        string[] strSize = info.size.Replace('，', ',').Split(',');
        if (strSize.Length == 2)
        {
            float.TryParse(strSize[0], out info.m_UIsizeDelta.x);
            float.TryParse(strSize[1], out info.m_UIsizeDelta.y);
            go.GetComponent<RectTransform>().sizeDelta = info.m_UIsizeDelta;
        }
    }

    /// <summary>
    /// Restores the ungraded state: draggables are re-enabled and moved back, slot answers are
    /// hidden, the counter is zeroed, and the submit button stays hidden until CanSubmit shows it.
    /// </summary>
    void ResetPanel()
    {
        isSub = true;
        sText.text = "提交";
        foreach (Drop d in drops)
        {
            d.enabled = true;
            d.ResetPos();
        }
        foreach (Slot s in slots)
        {
            s.HideAnswer();
        }
        count = 0;
        btnSubmit.gameObject.SetActive(false);
    }

    /// <summary>
    /// The button appears once the total reaches the slot count. For example, with 3 slots it
    /// appears after three +1 events. Nothing here hides it again.
    /// </summary>
    void CanSubmit(int i)
    {
        count += i;
        if (count >= slots.Count)
        {
            btnSubmit.gameObject.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters so the event manager no longer calls this destroyed panel.
        CKEventManager.instance.RemoveKEvent(CanSubmit);
    }
}
