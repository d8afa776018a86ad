/*
 * Runs a lever-balance experiment in the UI. Two sliders set the left and right arm lengths, and
 * the lever image tilts 1.5 degrees per unit of length difference. When both lengths match, the
 * weight slots unlock. After that, event 6005 tilts the lever by the difference between the two
 * sides' lever values times m_fvalue. Each balanced state with non-zero values records a row,
 * shows F1, L1, F2 and L2 readouts and locks the slots. The count num decides whether to offer
 * another try or, once it reaches 3, fill the table and show all buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class TDRotation : MonoBehaviour
{
    private Image image;

    public Slider m_sliderLeft;

    public Slider m_sliderRight;

    /// <summary>
    /// Last requested angle, clamped to [-30, 30] in LeverRotation. Start seeds it from the z
    /// component of the rotation quaternion.
    /// </summary>
    public float RotationAngle = 0;

    public LeverValueManager m_LeftLeverValue;

    public LeverValueManager m_RightLeverValue;

    [HideInInspector]
    public float m_fvalue = 0; //每次重力改變時，角度改變的值

    [HideInInspector]
    public float uiDragValue = 0;
    /// <summary>
    /// Start copies the experiment's starting slider values here, and ReStartInterface restores the
    /// sliders from them.
    /// </summary>
    private int rvalue = 0; //每次重力改變時，右角度改變的值
    private int lvalue = 0; //每次重力改变时，左角度的值

    [Range(0, 25f)]
    public int m_LeverLenght = 25; //杠杆長度

    public Transform trans_ObjectItem;

    private GameObject[] m_PhyUIDragName;

    [HideInInspector]
    public string[] m_NameList;

    /// <summary>
    /// GetName adds one null per child of trans_ObjectItem so that CreateUI can test each slot by
    /// index. Items that CreateUI creates are appended after those nulls.
    /// </summary>
    public List<GameObject> m_LeverGameObject = new List<GameObject>();

    /// <summary>
    /// Templates indexed like m_NameList. CreateUI needs at least as many entries as
    /// trans_ObjectItem has children.
    /// </summary>
    public List<PhyUIDrag> m_Wight = new List<PhyUIDrag>();

    public PhyTableManager m_phyTableManager;
    public GameObject m_AllButton;
    public GameObject m_FailEffect;// 错误提示
    public GameObject m_TxtEffect;//错误文本
    public GameObject m_SuccessEffect;
    public GameObject m_WeightRecyle;//砝碼回收站
    public Button m_BtnRestart; //再测一次 按钮
    public Button m_BtnBackInterface; //重新进行测量

    public Text m_TextGuide;

    public bool isShowError = true;
    public RectTransform m_WeightFrameL;
    public RectTransform m_WeightFrameR;

    public RectTransform m_LeverLenghtL;
    public RectTransform m_LeverLenghtR;

    public int TotalLenghtRight
    {
        // Example: a base of 25 with the right slider at 3.7 gives 28, because the slider value is
        // truncated.
        get { return m_LeverLenght + (int)m_sliderRight.value; }
    }
    public int TotalLenghtLeft
    {
        get { return m_LeverLenght + (int)m_sliderLeft.value; }
    }
    public Button btn_Restart;
    public bool isAdjustmentBalance = false;
    /// <summary>
    /// Latest row of four strings: left lever value, left length, right lever value, right length.
    /// </summary>
    List<string> tabInfo = new List<string>();
    /// <summary>
    /// The current rotation tween. LeverRotation kills it before starting a new one, so two
    /// rotations do not compete.
    /// </summary>
    Tween t;
    //获取杠杆名称列表
    private void Awake()
    {

        // GetName must run before CreateUI, which reads the m_NameList and m_LeverGameObject that
        // GetName fills.
        GetName();
        CreateUI();
        m_AllButton.SetActive(false);
    }
    // Use this for initialization
    int num = 0;
    void Start()
    {
        btn_Restart.gameObject.SetActive(false);
        m_WeightRecyle.SetActive(false);
        m_TxtEffect.transform.localScale = Vector3.zero;
        // Event 6005 re-tilts the lever from the current lever values. OnDestroy removes this
        // listener.
        Singleton<EventMgr>.GetInst().AddEventListener(6005, RotaionByLever);
        image = GetComponent<Image>();
        RotationAngle = GetComponent<RectTransform>().rotation.z;


        //该变滑动杆距离 调整杠杆左右两边长度

        m_sliderRight.value = rvalue = PhyExperime.instance.m_sliderRightValue;
        // The sliders are set before their listeners are added below, so this does not start
        // SliderRotation. LeverRotation applies the starting tilt instead.
        m_sliderLeft.value = lvalue = PhyExperime.instance.m_sliderLeftValue;
        LeverRotation(AngleValue());
        // The image at child index 3 of each slider is hidden as soon as either slider moves.
        Image m_sliderRImg = m_sliderRight.transform.GetChild(3).GetComponent<Image>();
        Image m_sliderLImg = m_sliderLeft.transform.GetChild(3).GetComponent<Image>();
        m_sliderRight.onValueChanged.AddListener((float value) =>
        {
            SliderRotation(AngleValue());
            m_sliderRImg.gameObject.SetActive(false);
            m_sliderLImg.gameObject.SetActive(false);
        });
        m_sliderLeft.onValueChanged.AddListener((float value) =>
        {
            SliderRotation(AngleValue());
            m_sliderRImg.gameObject.SetActive(false);
            m_sliderLImg.gameObject.SetActive(false);
        });
        m_BtnRestart.onClick.AddListener(() =>
        {
            ReStartInterface();
        });
        m_BtnBackInterface.onClick.AddListener(() =>
        {
            ReStartInterface();
            m_TxtEffect.transform.localScale = Vector3.zero;
        });
        // Starts another try. It reloads the table with the last row, clears the readouts, and
        // then takes num from the table manager's i in place of the 0 that Restart set.
        btn_Restart.onClick.AddListener(() =>
        {
            m_phyTableManager.InitInfo(tabInfo);
            Restart();
            num = m_phyTableManager.i;
        });

    }
    void ReStartInterface()
    {
        // Resets the measurement, restores the sliders to their starting values, re-applies the
        // tilt, makes the sliders usable again, locks both slot sets and returns the guide to the
        // arm-balancing step.
        Restart();
        m_phyTableManager.ResStart();
        m_sliderRight.value = rvalue;
        m_sliderLeft.value = lvalue;
        LeverRotation(AngleValue());
        m_sliderRight.interactable = true;
        m_sliderLeft.interactable = true;
        m_TextGuide.text = "<color=#FFFFFF00> w</color>拖动带刻度的杠杆支架，将杠杆支架放在水平桌面上，并调节杠杆平衡。";
        m_LeftLeverValue.LockALLSlot();
        m_RightLeverValue.LockALLSlot();
        isShowError = true;
        isAdjustmentBalance = false;
    }
    #region 方法
    //获取对象名字
    public void GetName()
    {
        m_PhyUIDragName = new GameObject[trans_ObjectItem.childCount];
        m_NameList = new string[trans_ObjectItem.childCount];
        for (int i = 0; i < m_PhyUIDragName.Length; i++)
        {
            m_PhyUIDragName[i] = trans_ObjectItem.GetChild(i).gameObject;
            m_LeverGameObject.Add(null);
            m_NameList[i] = m_PhyUIDragName[i].name;
        }
    }
    //清除所有砝码
    public void ClearAllGame()
    {
        for (int i = 0; i < trans_ObjectItem.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not change during
            // this loop and every child is visited.
            Destroy(trans_ObjectItem.GetChild(i).gameObject);
        }
    }
    //砝码物件初始化
    public void CreateUI()
    {
        for (int i = 0; i < m_NameList.Length; i++)
        {
            // Each null slot is filled from the matching template in m_Wight; a null Instantiate
            // result stops the loop.
            if (m_LeverGameObject[i] == null)
            {
                GameObject item = Instantiate(m_Wight[i].gameObject);
                if (item == null)
                    return;
                item.transform.SetParent(trans_ObjectItem); //容器
                item.SetActive(true);
                item.transform.localScale = Vector3.one;
                // Each copy is pointed at this controller and at the container.
                item.GetComponent<PhyUIDrag>().m_TDRotation = this;
                item.GetComponent<PhyUIDrag>().m_Parent = trans_ObjectItem;
                m_LeverGameObject.Add(item);
            }
        }
    }
    //改变滑动杆 调节左右力臂长度
    public void SliderRotation(float angle)
    {
        isAdjustmentBalance = false;
        // Balance is checked only after the 2-second tween completes, and only when both slider
        // values are exactly equal. In that case the sliders lock, both slot sets unlock and the
        // guide moves on to the weight step.
        image.rectTransform.DOLocalRotate(new Vector3(0, 0, angle), 2f).SetEase(Ease.Flash).OnComplete(delegate ()
        {
            if (m_sliderRight.value == m_sliderLeft.value)
            {
                isAdjustmentBalance = true;
                m_sliderRight.interactable = false;
                m_sliderLeft.interactable = false;
                m_LeftLeverValue.UnLockSlot();
                m_RightLeverValue.UnLockSlot();
                m_TextGuide.text = "在杠杆左右两边分别挂上钩码，移动钩码悬挂的位置，使杠杆再次平衡。";
                isShowError = false;
            }
        });
    }
    //改变杠杆角度
    public void LeverRotation(float angle)
    {
        float timer = 3f;
        RotationAngle = angle;
        // Example: an angle of 45 becomes 30, while -12 stays -12. Angles under 10 degrees in
        // magnitude rotate over 2 seconds instead of 3.
        if (RotationAngle > 30)
        {
            RotationAngle = 30;
        }
        else if (RotationAngle < -30)
        {
            RotationAngle = -30;
        }
        if (Mathf.Abs(RotationAngle) < 10)
        {
            timer = 2f;
        }
        if ((t) != null) t.Kill(false);
        t = image.rectTransform.DOLocalRotate(new Vector3(0, 0, RotationAngle), timer).SetEase(Ease.InOutSine).OnComplete(delegate ()
        {
            // Counts as balanced only when both sides report the same non-zero lever value,
            // checked after the rotation ends.
            if (m_LeftLeverValue.GetLeverValue() == m_RightLeverValue.GetLeverValue() && m_LeftLeverValue.GetLeverValue() != 0 && m_RightLeverValue.GetLeverValue() != 0)
            {
                num += 1;
                m_SuccessEffect.transform.DOScale(1, 1).OnComplete(delegate ()
                {
                    m_SuccessEffect.transform.DOScale(0, 0.8f);
                });
                tabInfo = new List<string>();
                // Index 0 of each side's table is read, so each side must report at least one
                // entry at this point.
                Lever_value leftValue = m_LeftLeverValue.GetLeverTableValue()[0];
                Lever_value rightValue = m_RightLeverValue.GetLeverTableValue()[0];
                tabInfo.Add(leftValue.leverValue.ToString());
                tabInfo.Add(leftValue.lenghtValue.ToString());
                tabInfo.Add(rightValue.leverValue.ToString());
                tabInfo.Add(rightValue.lenghtValue.ToString());
                Debug.LogError("count---" + num);
                //显示详细数据 
                ShowWeightTips();
                //测量后锁定
                m_LeftLeverValue.LockALLSlot();
                m_RightLeverValue.LockALLSlot();
                // The first balance also hides the error text and switches the guide to the
                // recording step.
                if (num == 1)
                {
                    isShowError = true;
                    m_TxtEffect.transform.DOScale(Vector3.zero, 0.5f);
                    m_TextGuide.text = "<color=#FFFFFF00>w</color>记录并测量此时杠杆的动力（F1）、动力臂（L1）、阻力（F2）和阻力臂（L2）。";
                }
                // Once num reaches 3, the table receives this row, all buttons appear and num
                // restarts at 0. Otherwise the try-again button is shown.
                if (num >= 3)
                {
                    m_phyTableManager.InitInfo(tabInfo);
                    m_TextGuide.text = PhyContanst.Text_Level_Guide04;
                    m_AllButton.SetActive(true);
                    num = 0;
                }
                else
                {
                    btn_Restart.gameObject.SetActive(true);
                }
                Debug.LogError("完成测量--平衡啦啦啦啦啦啦");
            }
        });
        // Event 6006 fires as soon as the rotation starts, not when it finishes.
        Singleton<EventMgr>.GetInst().EventTrigger(6006);
    }

    //重置实验数据
    public void Restart()
    {
        // The guide shows 3 - num using num before it is zeroed at the end of this method. For
        // example, num 1 shows 2.
        m_TextGuide.text = string.Format("<color=#FFFFFF00>w</color>改变动力和阻力大小，仿照上述方法再做{0}次并将测得的数据填入表中。", 3 - num);
        m_LeftLeverValue.Restart();
        m_RightLeverValue.Restart();
        btn_Restart.gameObject.SetActive(false);
        m_WeightFrameL.DOScale(0, 0.5f);
        m_WeightFrameR.DOScale(0, 0.5f);

        m_LeverLenghtL.DOScale(0, 0.5f);
        m_LeverLenghtR.DOScale(0, 0.5f);
        num = 0;
    }

    public void ShowWeightTips()
    {
        #region 显示等号左边数据
        //位置
        m_WeightFrameL.anchoredPosition = m_LeftLeverValue.GetLeverPostion();
        //宽度
        m_WeightFrameL.sizeDelta = new Vector2(5, m_LeftLeverValue.GetNumValue() * 40);
        //缩放
        m_WeightFrameL.DOScale(1, 0.5f);
        // Bar height is 40 units per counted weight, so 3 weights give a 5 by 120 frame.
        m_WeightFrameL.GetChild(0).GetComponent<Text>().text = "F1=" + m_LeftLeverValue.GetWeightValue() + "N";
        #endregion

        #region 显示等号右边数据
        m_WeightFrameR.anchoredPosition = m_RightLeverValue.GetLeverPostion();
        m_WeightFrameR.sizeDelta = new Vector2(5, m_RightLeverValue.GetNumValue() * 40);
        m_WeightFrameR.DOScale(1, 0.5f);
        m_WeightFrameR.GetChild(0).GetComponent<Text>().text = "F2=" + m_RightLeverValue.GetWeightValue() + "N";
        #endregion

        #region 显示左边长度
        m_LeverLenghtL.anchoredPosition = new Vector2(0, 10);
        // The length bar is as wide as the absolute x of the side's lever position; an x of -150
        // gives a width of 150.
        m_LeverLenghtL.sizeDelta = new Vector2(Mathf.Abs(m_LeftLeverValue.GetLeverPostion().x), 20);
        m_LeverLenghtL.DOScale(1, 0.5f);
        m_LeverLenghtL.GetChild(0).GetComponent<Text>().text = "L1=" + m_LeftLeverValue.GetLenght() + "cm";
        #endregion

        #region 显示右边长度

        m_LeverLenghtR.anchoredPosition = new Vector2(0, 10);
        m_LeverLenghtR.sizeDelta = new Vector2(Mathf.Abs(m_RightLeverValue.GetLeverPostion().x), 20);
        m_LeverLenghtR.DOScale(1, 0.5f);
        m_LeverLenghtR.GetChild(0).GetComponent<Text>().text = "L2=" + m_RightLeverValue.GetLenght() + "cm";
        #endregion

    }
    #endregion
    //计算力矩
    public int FLValue(int value)
    {
        // Uses only the base length, without the slider offset. Example: a value of 2 gives 50
        // with the default length of 25.
        return m_LeverLenght * value;
    }
    //计算角度
    public float AngleValue()
    {
        // A longer left arm gives a positive angle. Example: left 28 and right 25 give 3 * 1.5 =
        // 4.5 degrees, and equal lengths give 0.
        int value = TotalLenghtLeft - TotalLenghtRight;
        Debug.LogError(value * 1.5f);
        return value * 1.5f;
    }
    /// <summary>
    /// 根据杠杆的距离
    /// </summary>
    public void RotaionByLever()
    {
        // Example: left 4, right 2 and m_fvalue 5 give 10 degrees. The value is stored in
        // uiDragValue before LeverRotation clamps it.
        float angle = (m_LeftLeverValue.GetLeverValue() - m_RightLeverValue.GetLeverValue()) * m_fvalue;
        uiDragValue = angle;
        LeverRotation(angle);
    }
    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener(6005, RotaionByLever);
    }
}
