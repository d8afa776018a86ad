/*
 * Builds the motion module's UI from a JSON document and offers helpers to switch between its main
 * page, control panels and model labels. LoadJson looks for four optional sections and hands each
 * one to a resolver. Each resolver loads a prefab from Resources, parents an instance under the UI
 * root, initialises it with the parsed data, reports it through the caller's callback and
 * registers it with CKnowledgeManager. Control panels, the main page and text panels join the UI
 * target list, model labels join the model target list, and OCMainPage and HideLabel later walk
 * these lists to close them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 运动学管理者
/// </summary>
[DisallowMultipleComponent]
public class MidExaSportMgr : MonoBehaviour
{
    private static MidExaSportMgr inst;

    public static MidExaSportMgr Inst { get { return inst; } }

    //主页
    private GameObject mainPageGo;

    private void Awake()
    {
        // The first instance to wake becomes Inst; later instances leave it unchanged.
        if (inst == null)
            inst = this;
    }

    void Start()
    {
    }

    //开启主界面
    public void OCMainPage(bool value)
    {
        // Every model target implementing IOcInterface is closed and shrunk to zero scale.
        foreach (var item in CKnowledgeManager.instance.m_KnowledgeModelManager.m_ModelTarget)
        {
            if (item.GetComponent<IOcInterface>() != null)
            {
                item.GetComponent<IOcInterface>().OcResponse(false);
                item.SetScal(Vector3.zero);
            }
        }

        CKnowledgeManager.instance.m_CKAudioManager.OCAllaudios(false);
        CKnowledgeManager.instance.m_CKCameraManager.SetCameraActive(false);

        // Every UI target, including control panels and the main page itself, is deactivated
        // before the main page alone is set to value.
        foreach (var item in CKnowledgeManager.instance.m_KUIManager.m_UITargets)
        {
            item.SetActive(false);
        }

        // mainPageGo stays null until a sport_mainpage section has been parsed.
        if (mainPageGo)
            mainPageGo.SetActive(value);
    }

    /// <summary>
    /// 解析json
    /// </summary>
    /// <param name="json"></param>
    public void LoadJson(JsonData json, Action<int, GameObject> call, Action action = null)
    {
        // JsonData is cast to IDictionary to test for each key; the sections are resolved in this
        // fixed order, and action runs after all of them whether or not any were present.
        if(((IDictionary)json).Contains("sport_panel_info"))
            RelverContronller(json["sport_panel_info"], call);

        if(((IDictionary)json).Contains("sport_mainpage"))
            RelverMainPage(json["sport_mainpage"], call);

        if(((IDictionary)json).Contains("science_model_lable"))
            ResolverModellabel(json["science_model_lable"], call);

        if(((IDictionary)json).Contains("sport_text"))
            ResolverSportText(json["sport_text"], call);

        if (action != null)
            action.Invoke();
    }

    /// <summary>
    /// 解析控制器数据
    /// </summary>
    /// <param name="json"></param>
    private void RelverContronller(JsonData json, Action<int, GameObject> objcallback, Action callback = null)
    {
        // Rows are grouped by id: the first row for an id creates the data and a panel, and later
        // rows with that id only append their text_descr, so textList[k] is the text of the k-th
        // row for that id.
        int mDataCount = json.Count;

        Dictionary<int, CKSportControllerData> keyValuePairs = new Dictionary<int, CKSportControllerData>();

        for (int i = 0; i < mDataCount; i++)
        {
            JsonData data = json[i];

            int IDepid = 0;
            // A missing or non-numeric id parses as 0 and so groups with any other such rows.
            int.TryParse(data.TryParse("id"), out IDepid);

            if (!keyValuePairs.ContainsKey(IDepid))
            {
                CKSportControllerData cKSportControllerData = new CKSportControllerData();
                cKSportControllerData.m_id = IDepid;
                // Each comma-separated list becomes an int list through StrArrayToList, which
                // keeps empty or non-numeric entries as 0.
                string[] decompose = data.TryParse("sport_anim_events").Split(',');
                string[] cameraStr = data.TryParse("sport_cameras").Split(',');
                string[] musicStr = data.TryParse("label_events").Replace('，',',').Split(',');//将中文的逗号替换为英文的逗号
                cKSportControllerData.textList.Add(data.TryParse("text_descr"));
                cKSportControllerData.decomposeEventID = StrArrayToList(decompose);
                cKSportControllerData.cameraEventID = StrArrayToList(cameraStr);
                cKSportControllerData.labeEventID = StrArrayToList(musicStr);
                keyValuePairs.Add(IDepid, cKSportControllerData);

                GameObject go = Resources.Load("K/SportContrller", typeof(GameObject)) as GameObject;
                // A missing prefab ends the whole method, so rows after this one are never read.
                if (go == null)
                    return;
                GameObject mPanel1 = UIHelper.AddUIChild(go, CKnowledgeManager.instance.m_KUIManager.m_UIParent);
                mPanel1.GetComponent<CKSportController>().Init(cKSportControllerData);
                // The panel's name gets the id appended, and the panel starts hidden.
                mPanel1.ReName(mPanel1.name+cKSportControllerData.m_id).Hide();
                if (objcallback != null)
                    objcallback(cKSportControllerData.m_id, mPanel1);
                // Registering the panel as a UI target lets OCMainPage deactivate it.
                CKnowledgeManager.instance.m_KUIManager.m_UITargets.Add(mPanel1);
            }
            else
                keyValuePairs[IDepid].textList.Add(data.TryParse("text_descr"));

        }
    }

    /// <summary>
    /// 解析模型标注数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public void ResolverModellabel(JsonData data, Action<int, GameObject> objectcallback, Action callback = null)
    {
        // Unlike the control panel resolver, this one gives each row its own CKModelLabelInfo and
        // its own panel, with a single entry in the map.
        int mDataCount = data.Count;

        for (int i = 0; i < mDataCount; i++)
        {
            JsonData mTemp = data[i];

            CKModelLabelInfo mCKModelLabel = new CKModelLabelInfo();
            // Values read with Parse must be present and parseable, or the exception stops the
            // remaining rows; labelcontent and labeleventid are read leniently.
            mCKModelLabel.m_ModelLabelID = int.Parse(mTemp["id"].ToString());

            ModelLabelInfo modelInfo = new ModelLabelInfo();
            modelInfo.m_EventID = int.Parse(mTemp["enventid"].ToString());

            modelInfo.m_LabelSize = mTemp["size"].JsonToVector2();
            modelInfo.m_HeightRot = mTemp["heightrot"].JsonToVector3();
            modelInfo.m_LengthRot = mTemp["lengthrot"].JsonToVector3();
            modelInfo.m_LabelRot = mTemp["labelrot"].JsonToVector3();

            modelInfo.m_fLength = float.Parse(mTemp["length"].ToString());
            modelInfo.m_fHeigh = float.Parse(mTemp["height"].ToString());
            modelInfo.m_nCameraID = int.Parse(mTemp["cameraid"].ToString());
            modelInfo.m_TargetID = int.Parse(mTemp["targetid"].ToString());
            modelInfo.m_TargetPath = mTemp["targetparth"].ToString();
            modelInfo.m_strLabel = mTemp["labelname"].ToString();
            modelInfo.m_strLabelContent = mTemp.TryParse("labelcontent");
            int.TryParse(mTemp.TryParse("labeleventid"), out modelInfo.m_EventTriggerID);
            if (!mCKModelLabel.m_ModelLabelsMap.ContainsKey(modelInfo.m_EventID))
            {
                mCKModelLabel.m_ModelLabelsMap.Add(modelInfo.m_EventID, modelInfo);
            }

            GameObject ModelLabrl = Resources.Load("K/ModelLabelScience") as GameObject;
            if (ModelLabrl == null)
                return;

            GameObject mPanel = UIHelper.AddUIChild(ModelLabrl, CKnowledgeManager.instance.m_KUIManager.m_UIParent);
            mPanel.GetComponent<CKModelLabel>().InitModelLabel(mCKModelLabel);
            // Labels are named by their id alone and start at zero scale; HideLabel and SportText
            // use scale to hide and show them.
            mPanel.ReName(mCKModelLabel.m_ModelLabelID.ToString()).SetScal(Vector3.zero);
            if (objectcallback != null)
                objectcallback(mCKModelLabel.m_ModelLabelID, mPanel);
            CKnowledgeManager.instance.m_KnowledgeModelManager.m_ModelTarget.Add(mPanel);
        }

        if (callback != null)
            callback();
    }


    private void RelverMainPage(JsonData json, Action<int, GameObject> objcallback, Action callback = null)
    {
        int count = json.Count;
        // With no rows, no page is created and mainPageGo keeps its previous value.
        if (count <= 0)
            return;

        List<SportMainPageData> sportMainPageDatas = new List<SportMainPageData>();

        for (int i = 0; i < count; i++)
        {
            JsonData data = json[i];
            SportMainPageData sportdata = new SportMainPageData();
            int.TryParse(data.TryParse("id"), out sportdata.id);
            int.TryParse(data.TryParse("type"), out sportdata.type);
            int.TryParse(data.TryParse("event_id"), out sportdata.eventID);
            sportdata.content = data.TryParse("content");
            sportdata.imgUrl = data.TryParse("img_url");
            sportMainPageDatas.Add(sportdata);
        }

        GameObject go = Resources.Load("K/SportMainPage", typeof(GameObject)) as GameObject;
        if (go == null)
            return;
        GameObject mPanel = UIHelper.AddUIChild(go, CKnowledgeManager.instance.m_KUIManager.m_UIParent);
        mPanel.GetComponent<SportMainPage>().Init(sportMainPageDatas);
        // A single page is built for all rows; its name and the callback use the first row's id,
        // and it starts visible.
        mPanel.ReName(mPanel.name + sportMainPageDatas[0].id).Show();
        if (objcallback != null)
            objcallback(sportMainPageDatas[0].id, mPanel);
        CKnowledgeManager.instance.m_KUIManager.m_UITargets.Add(mPanel);
        // Kept so that OCMainPage can show or hide the page after it hides every UI target.
        mainPageGo = mPanel;
    }
    private void ResolverSportText(JsonData json, Action<int, GameObject> objcallback, Action callback = null)
    {
        int count = json.Count;

        // One hidden text panel is created per row, named and reported by the row's id; a missing
        // prefab stops the loop.
        for (int i = 0; i < count; i++)
        {
            JsonData data = json[i];
            SportTextData sportdata = new SportTextData();
            int.TryParse(data.TryParse("id"), out sportdata.id);
            int.TryParse(data.TryParse("eventID"), out sportdata.eventid);
            sportdata.content = data.TryParse("content");
            GameObject go = Resources.Load("K/SportText", typeof(GameObject)) as GameObject;
            if (go == null)
                return;
            GameObject mPanel = UIHelper.AddUIChild(go, CKnowledgeManager.instance.m_KUIManager.m_UIParent);
            mPanel.GetComponent<SportText>().Init(sportdata);
            mPanel.ReName(mPanel.name + sportdata.id).Hide();
            if (objcallback != null)
                objcallback(sportdata.id, mPanel);
            CKnowledgeManager.instance.m_KUIManager.m_UITargets.Add(mPanel);
        }
    }

    /// <summary>
    /// 切换的时候隐藏所有的标注
    /// </summary>
    public void HideLabel()
    {
        // Only model targets carrying CKModelLabel are affected; other model targets keep their
        // state.
        foreach (var item in CKnowledgeManager.instance.m_KnowledgeModelManager.m_ModelTarget)
        {
            if (item.GetComponent<CKModelLabel>())
            {
                item.GetComponent<CKModelLabel>().OcResponse(false);
                item.transform.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Unparseable entries become 0 rather than being dropped, so positions are kept: "5,,7" gives
    /// [5, 0, 7].
    /// </summary>
    List<int> StrArrayToList(string[] arr)
    {
        List<int> temp = new List<int>();

        for (int i = 0; i < arr.Length; i++)
        {
            int num;
            int.TryParse(arr[i], out num);
            temp.Add(num);
        }

        return temp;
    }
}
