/*
 * Fills three text panels with explanation, knowledge-point and experiment text, fetched as JSON
 * for the current knowledge id. It then stretches each panel's container to its text's height.
 * Awake keeps the first instance in the static field and requests the data. The callback parses
 * the data, refreshes the layout and reads the left and right slider values. RestartLayout also
 * runs on every enable.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PhyExperime : MonoBehaviour
{
    public static PhyExperime instance;
    public RectTransform m_RectExpend;
    public RectTransform m_RectKnowPoint;
    public RectTransform m_RectExperime;

    public Text m_TxtExpend;
    public Text m_TxtKnowPoint;
    public Text m_TxtExperime;

    public int m_sliderRightValue;
    public int m_sliderLeftValue;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        Singleton<PostMgr>.GetInst().GetJsonData(CUserInfoManager.instance.m_CurrKID, ResolverJsonData);
    }
    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        RestartLayout();
    }
    private void ResolverJsonData(JsonData json)
    {
        JsonData jsonData;
        // The U3DJson field holds JSON as a string, so it is parsed a second time and its Base
        // object is used.
        jsonData = JsonMapper.ToObject(json["data"]["U3DJson"].ObjToString())["Base"];
        // Escaped \n sequences in the stored text become real line breaks.
        string ExpendText = jsonData["PhySicsExpendTextInfo"][0]["PhyExpendText"].ToString().Replace("\\n", "\n");
        string KnowPointText = jsonData["PhySicsKnowPointTextInfo"][0]["KnowPointText"].ToString().Replace("\\n", "\n");
        string ExperimeText = jsonData["PhySicsExperimeTextInfo"][0]["ExperimeText"].ToString().Replace("\\n", "\n");
        m_TxtExpend.text = ExpendText;
        m_TxtKnowPoint.text = KnowPointText;
        m_TxtExperime.text = ExperimeText;
        // Forces a canvas rebuild so that the text rects reflect the new strings before
        // RestartLayout copies their heights.
        Canvas.ForceUpdateCanvases();
        RestartLayout();
        m_sliderRightValue = int.Parse(jsonData["PhySicsSlider"][0]["Right"].ToString());
        m_sliderLeftValue = int.Parse(jsonData["PhySicsSlider"][0]["Left"].ToString());
    }

    public void RestartLayout()
    {
        Debug.LogError(m_TxtKnowPoint.GetComponent<RectTransform>().rect.height + "  " + m_TxtExpend.GetComponent<RectTransform>().rect.height + "  " + m_TxtExperime.GetComponent<RectTransform>().rect.height);
        // Each container keeps its width and takes the height of its text's rect.
        m_RectKnowPoint.sizeDelta = new Vector2(m_RectKnowPoint.sizeDelta.x, m_TxtKnowPoint.GetComponent<RectTransform>().sizeDelta.y);
        m_RectExpend.sizeDelta = new Vector2(m_RectExpend.sizeDelta.x, m_TxtExpend.GetComponent<RectTransform>().sizeDelta.y);
        m_RectExperime.sizeDelta = new Vector2(m_RectExperime.sizeDelta.x, m_TxtExperime.GetComponent<RectTransform>().sizeDelta.y);
    }
}
