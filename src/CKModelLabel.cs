/*
 * Places a UI callout over a 3D object and animates its lines and background. SetModelLabel reacts
 * to event ids found in the label map. It loads that entry, resets the height line, length line
 * and background, then grows them in turn with DOTween and sets the text and rotations.
 * SetLabelViewPoint() gets the camera and target object through CKnowledgeManager and projects the
 * target's position into canvas coordinates; Update repeats this every frame while OcResponse has
 * made it active. InitModelLabel gives the image and video players their per-entry URLs, and the
 * bulb button opens the entry's content panel and/or forwards its trigger event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CKModelLabel : MonoBehaviour,IOcInterface
{

    //高度  线条
    public RectTransform m_Height;
    //长度线条
    public RectTransform m_Length;
    //提示的文字
    public Text m_Label;
    //图片
    public CKImage m_Image;
    //视频
    public CKVideo m_Video;


    //对象的关联的显示
    private RectTransform m_LabelBG;

    /// <summary>
    /// World object the label follows in Update; set by SetLabelViewPoint().
    /// </summary>
    public GameObject Target;
    public Camera m_Camera;

    private Vector2 m_HeighSize = Vector2.zero;

    private Vector2 m_LengthSize = Vector2.zero;

    public CKModelLabelInfo m_ModelLabelInfo = new CKModelLabelInfo();

    /// <summary>
    /// The entry now shown; it starts as a default instance, so the bulb handler and OnEnable can
    /// read it before any label event arrives.
    /// </summary>
    private ModelLabelInfo m_currModelLabelInfo = new ModelLabelInfo();

    /// <summary>
    /// Set only through OcResponse; it gates per-frame tracking, not visibility.
    /// </summary>
    [SerializeField]
    private bool isActive = false;

    [SerializeField]
    private GameObject uiCanvas;

    private RectTransform rectTransform;

    //小灯泡
    [SerializeField]
    public Button btnShow;

    //是否展开
    [SerializeField]
    private bool isLight = false;

    [SerializeField]
    public Image Img_Light;

    [SerializeField]
    public float LightTime = 2;

    void Awake()
    {
        //注册显示模型标签的事件
        CKEventManager.instance.AddKEvent(SetModelLabel);
        if (m_LabelBG == null)
        {
            // The background must exist as a child at this path when no reference is assigned.
            m_LabelBG = transform.Find("height/length/bg").GetComponent<RectTransform>();
        }
        m_Length.gameObject.SetActive(false);
        m_Height.gameObject.SetActive(false);
        m_LabelBG.gameObject.SetActive(false);

        rectTransform = GetComponent<RectTransform>();

        // First sibling, so the other UI under the same parent draws on top of it.
        transform.SetAsFirstSibling();

        if(btnShow != null)
        {
            btnShow.onClick.AddListener(delegate () {
                // The two actions are independent: content text opens the "SportLabelContent"
                // panel on the middle layer, and a trigger id above -1 is forwarded; an entry with
                // both does both.
                if(m_currModelLabelInfo.m_strLabelContent.Length > 0)
                {
                    CUserInfoManager.instance.m_LabelContent = m_currModelLabelInfo.m_strLabelContent;
                    MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("SportLabelContent", UILAYER.MID);
                }
                if(m_currModelLabelInfo.m_EventTriggerID > -1)
                {
                    CKEventManager.instance.NotifyKListener(m_currModelLabelInfo.m_EventTriggerID);
                }
            });
        }

    }

    void OnDestroy()
    {
        CKEventManager.instance.RemoveKEvent(SetModelLabel);
    }


    /// <summary>
    /// 初始化LABEL信息
    /// </summary>
    /// <param name="info"></param>
    public void InitModelLabel(CKModelLabelInfo info)
    {
        m_ModelLabelInfo = info;
        //图片容器
        if (m_Image != null)
        {
            CKImageInfo imageInfo = new CKImageInfo();
            // The map must be non-empty with consecutive keys starting at the first enumerated
            // key, since indices are generated rather than read; e.g. keys 10, 11, 12 give i = 10
            // to 12.
            for (int i = m_ModelLabelInfo.m_ModelLabelsMap.Keys.First();
                i < m_ModelLabelInfo.m_ModelLabelsMap.Keys.Count + m_ModelLabelInfo.m_ModelLabelsMap.Keys.First();
                i++)
            {
                imageInfo.m_DicImagesMap.Add(i, m_ModelLabelInfo.m_ModelLabelsMap[i].m_ImageUrl);
            }
            m_Image.InitImage(imageInfo);

        }
        //视频容器
        if (m_Video != null)
        {
            CKVideoInfo videosInfo = new CKVideoInfo();
            for (int i = m_ModelLabelInfo.m_ModelLabelsMap.Keys.First();
                i < m_ModelLabelInfo.m_ModelLabelsMap.Keys.Count + m_ModelLabelInfo.m_ModelLabelsMap.Keys.First();
                i++)
            {
                // Same consecutive-key walk as for images, collecting video URLs.
                videosInfo.m_DicVideosMap.Add(i, m_ModelLabelInfo.m_ModelLabelsMap[i].m_VideoUrl);
            }
            m_Video.InitVideoPlayer(videosInfo);
        }
    }

    /// <summary>
    /// 设置模型标签
    /// </summary>
    /// <param name="eventid"></param>
    private void SetModelLabel(int eventid)
    {
        // Ids not in this map are ignored, so several labels can listen to the same events and
        // each answers only its own ids.
        if (m_ModelLabelInfo.m_ModelLabelsMap.ContainsKey(eventid))
        {
            // Pauses the previous entry's bulb fade before the new entry starts it again.
            if(isLight)
            {
                Img_Light.DOPause();
            }
            m_Length.gameObject.SetActive(false);
            m_Height.gameObject.SetActive(false);
            m_LabelBG.gameObject.SetActive(false);

            m_currModelLabelInfo = m_ModelLabelInfo.m_ModelLabelsMap[eventid];
            //高度线条展示
            m_HeighSize = m_Height.sizeDelta;
            m_HeighSize.x = m_currModelLabelInfo.m_fHeigh;
            // The line thickness is fixed at 2; the configured value sets the line's extent along
            // x.
            m_HeighSize.y = 2;
            // Staggered reveal: the height line starts now, the length line after 0.2 s and the
            // background after 0.4 s, each growing from zero over 0.2 s.
            StartCoroutine(DoHeightSizeDelta(0, m_HeighSize));

            //长度线条展示
            m_LengthSize = m_Length.sizeDelta;
            m_LengthSize.x = m_currModelLabelInfo.m_fLength;
            m_LengthSize.y = 2;
            StartCoroutine(DoLengthSizeDelta(0.2f, m_LengthSize));

            m_Height.localRotation = Quaternion.Euler(m_currModelLabelInfo.m_HeightRot);
            m_Length.localRotation = Quaternion.Euler(m_currModelLabelInfo.m_LengthRot);


            //长度设置  Label文字上一个部分也有设置大小  暂时只做文字显示用
            if (m_LabelBG != null)
            {
                StartCoroutine(DoLabelBGSizeDelta(0.4f, m_currModelLabelInfo.m_LabelSize));
            }

            //需求：一些图表版块文字需要旋转 和背景、文字的关联暂时为增加关联的需求

            if (m_Label != null)
            {
                m_Label.gameObject.transform.localRotation = Quaternion.Euler(m_currModelLabelInfo.m_LabelRot);
                m_Label.text = m_currModelLabelInfo.m_strLabel;
            }

            // Finds the camera and target and places the label at once rather than waiting for
            // Update.
            SetLabelViewPoint();

        }
    }


    public IEnumerator DoHeightSizeDelta( float time, Vector2 sizedelta)
    {
        // Shrinks to zero and shows before the wait, so the line visibly grows from nothing.
        m_Height.sizeDelta = Vector2.zero;
        m_Height.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        m_Height.DOSizeDelta(sizedelta, 0.2f);
    }

    public IEnumerator DoLengthSizeDelta( float time, Vector2 sizedelta)
    {
        m_Length.sizeDelta = Vector2.zero;
        m_Length.gameObject.SetActive(true);

        yield return new WaitForSeconds(time);

        m_Length.DOSizeDelta(sizedelta, 0.2f);
    }

    public IEnumerator DoLabelBGSizeDelta(float time, Vector2 sizedelta)
    {
        m_LabelBG.sizeDelta = Vector2.zero;
        m_LabelBG.gameObject.SetActive(true);
       
        yield return new WaitForSeconds(time);
        m_LabelBG.DOSizeDelta(sizedelta, 0.2f);
        if(isLight)
        {
            // Fades the bulb to full alpha over LightTime and loops forever back and forth (-1
            // loops, Yoyo); DORestart then restarts the tweens on that image.
            Img_Light.DOFade(1,LightTime).SetLoops(-1,LoopType.Yoyo);
            Img_Light.DORestart();
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Without activation or a target, the label stays where it was last placed.
        if (isActive && Target != null)
        {
            SetLabelViewPoint(Target.transform.position);
        }

    }
    public void OcResponse(bool isOC)
    {
        OCModelLabel(isOC);
    }

    private void OCModelLabel(bool isOC)
    {
        isActive = isOC;
    }

    private void OnEnable()
    {
        // Places the label again on each re-enable, using the current entry.
        SetLabelViewPoint();
    }


    public void SetLabelViewPoint(Vector3 pos)
    {
        // Without a camera the label is not moved.
        if (m_Camera == null)
        {
            return;
        }
        if (uiCanvas == null)
        {
            // Found once by scene path and cached; it must carry a RectTransform.
            uiCanvas = GameObject.Find("GameManager/CKnowledgeManager/CKUIManager");
        }
        // Screen size divided by canvas size gives screen pixels per canvas unit; e.g. a 1920x1080
        // screen over a 960x540 canvas gives 2, so screen point (800, 400) becomes anchored (400,
        // 200).
        Vector2 canvasSize = uiCanvas.GetComponent<RectTransform>().sizeDelta;
        Vector3 px = m_Camera.WorldToScreenPoint(pos);
        float Pscalx = Screen.width / canvasSize.x;
        float Pscaly = Screen.height / canvasSize.y;
        //屏幕坐标转换2D坐标  此处做个调整
        transform.localPosition = px;
        rectTransform.anchoredPosition = new Vector2(px.x / Pscalx, px.y / Pscaly);
    }

    public void SetLabelViewPoint()
    {

        // If no knowledge target is registered for the camera id, neither the camera nor Target
        // changes.
        if (CKnowledgeManager.instance.GetKnowledgeTargrt(m_currModelLabelInfo.m_nCameraID) == null)
        {
            return;
        }

        m_Camera = CKnowledgeManager.instance.GetKnowledgeTargrt(m_currModelLabelInfo.m_nCameraID).GetComponent<Camera>();

        // With a child path, the child's presence is checked with Transform.Find before FindAChild
        // fetches it; missing objects are logged.
        if (m_currModelLabelInfo.m_TargetPath.Length > 0)
        {
            GameObject target = CKnowledgeManager.instance.GetKnowledgeTargrt(m_currModelLabelInfo.m_TargetID);
            if(target == null || target.transform == null)
            {
                Debug.LogError("没有查找到目标对象：" +m_currModelLabelInfo.m_TargetID + "////" +m_currModelLabelInfo.m_TargetPath);
            }   
            else if (target.transform.Find(m_currModelLabelInfo.m_TargetPath) != null)
            {
                Target = target.transform.FindAChild(m_currModelLabelInfo.m_TargetPath).gameObject;
            }
            else
            {
                Debug.LogError("没有查找到目标对象：" +m_currModelLabelInfo.m_TargetID + "////" +m_currModelLabelInfo.m_TargetPath);
            }
        }
        // Without a child path the target object itself is used; a failed child lookup only fills
        // an empty Target.
        if (m_currModelLabelInfo.m_TargetPath.Length == 0 || Target == null)
        {
            Target = CKnowledgeManager.instance.GetKnowledgeTargrt(m_currModelLabelInfo.m_TargetID);
        }

        if (Target != null)
        {
            SetLabelViewPoint(Target.transform.position);
        }

    }
}
