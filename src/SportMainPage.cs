/*
 * Fills the motion module's main page from SportMainPageData rows and wires up its buttons. Init
 * sets the title to the current knowledge name and then switches on each row's type. Type 1 sets
 * both intro texts, types 2 and 3 add a button under Item1 or Item2, type 4 loads a sprite from
 * imgUrl, and any other type is ignored. Each added button carries a SportPageClick that fires the
 * row's event and hides this page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面
/// </summary>
public class SportMainPage : MonoBehaviour
{
    [SerializeField] private Text txtIntro1;
    [SerializeField] private Text txtIntro2;
    [SerializeField] private Text txt;
    [SerializeField] private Button btnBack;
    [SerializeField] private Button btnPrefab;
    [SerializeField] private List<SportMainPageData> curdataList;
    [SerializeField] private GameObject Item1;
    [SerializeField] private GameObject Item2;
    [SerializeField] private Image image;

    void Start()
    {
        btnBack.onClick.AddListener(() =>
        {
            Utils.Quit();
            //节点记录
            Singleton<DataRecordPoint>.GetInst().EndRecord(Singleton<DataRecordPoint>.GetInst().StartRecordId, null);
        });
    }

    public void Init(List<SportMainPageData> dataList)
    {
        txt.text = CUserInfoManager.instance.m_CurrKnowledgeName;
        curdataList = dataList;

        for (int i = 0; i < curdataList.Count; i++)
        {
            int t = dataList[i].type;
            switch (t)
            {
                case 1:
                    // If there are several type 1 rows, the last one's content wins.
                    txtIntro1.text = txtIntro2.text = curdataList[i].content;
                    break;
                case 2:
                    UIHelper.AddUIChild(btnPrefab.gameObject, Item1).AddComponent<SportPageClick>().Init(dataList[i].eventID, dataList[i].content, gameObject);
                    break;
                case 3:
                    UIHelper.AddUIChild(btnPrefab.gameObject, Item2).AddComponent<SportPageClick>().Init(dataList[i].eventID, dataList[i].content, gameObject);
                    break;
                case 4:
                    // A blank URL leaves the image unchanged; once the sprite arrives, the layout
                    // of the image's parent is rebuilt so it fits the new size.
                    if (dataList[i].imgUrl.Trim().Length != 0)
                    {
                        Singleton<NetworkMgr>.GetInst().GetSprite(dataList[i].imgUrl, (b, s, spr) => { image.sprite = spr;
                            LayoutRebuilder.ForceRebuildLayoutImmediate(image.transform.parent.GetComponent<RectTransform>());
                        });
                    }
                    break;
                default:
                    break;
            }
        }
        // Moved last among its siblings so it draws above the other UI under the same parent.
        transform.SetAsLastSibling();
    }
}

/// <summary>
/// 点击事件
/// </summary>
public class SportPageClick : MonoBehaviour
{
    private int EventID = -1;

    private GameObject parent;

    void Start()
    {
        // Expects a Button on the same object, and Init must run before any click so that parent
        // is set.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            CKEventManager.instance.NotifyKListener(EventID);
            parent.SetActive(false);
        });
    }

    public void Init(int eventid, string cont, GameObject go)
    {
        EventID = eventid;
        GetComponentInChildren<Text>().text = cont;
        parent = go;
    }
}


/// <summary>
/// 数据
/// </summary>
[System.Serializable]
public class SportMainPageData
{
    /// <summary>
    /// These -1 defaults are overwritten by RelverMainPage's TryParse calls, which write 0 when a
    /// value fails to parse.
    /// </summary>
    public int id = -1;
    public int type = -1;
    public int eventID = -1;
    public string content = string.Empty;
    public string imgUrl = string.Empty;
}
