using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the "build a car" game and its engine variant (0308): tells which part goes on next,
/// counts the parts left in the tool window, shows the success effect and the finished view,
/// and restarts the game.
/// </summary>
public class SpecialSienceCarManager : MonoBehaviour
{
    public static SpecialSienceCarManager instance;

    /// <summary>
    /// Raised when the game restarts: slots open again and parts go back to their places.
    /// </summary>
    public event Action OnRestartAll;

    /// <summary>
    /// Tells the player which part goes on next.
    /// </summary>
    public Text m_TxtTips;
    public GameObject m_SuccessEffect;
    /// <summary>
    /// The view shown once the car or engine is built.
    /// </summary>
    public GameObject m_SuccessComponent;
    public Button m_BtnRestart;

    /// <summary>
    /// Tool window counters (0308): a part whose name contains m_PartNames[i] is counted by
    /// m_TxtNumbers[i], starting at m_PartCounts[i].
    /// </summary>
    public string[] m_PartNames = new string[0];
    public int[] m_PartCounts = new int[0];
    public Text[] m_TxtNumbers = new Text[0];
    private int[] m_Numbers;

    // The build order: slots whose names contain the part name, how many of them must be filled,
    // and the tip shown until they are.
    private static readonly string[] s_CarParts = { "Img_Axle", "Img_CarWheel", "Img_Straw", "Img_Ballon", "Img_Tape", "Img_Rubber" };
    private static readonly int[] s_CarCounts = { 2, 4, 1, 1, 1, 1 };
    private static readonly string[] s_CarTips =
    {
        "请把两根车轴安装到车身上",
        "请给车轴装上四个车轮",
        "请把吸管安装到车身上",
        "请把气球套在吸管上",
        "请用胶带把气球和吸管粘牢",
        "请装上橡皮筋",
    };
    private const string CarDone = "小车组装完成！";

    private static readonly string[] s_EngineParts = { "Img_Axle", "Img_CarWheel", "Img_Tape" };
    private static readonly int[] s_EngineCounts = { 2, 1, 1 };
    private static readonly string[] s_EngineTips =
    {
        "请把两根车轴安装到车身上",
        "请给车轴装上车轮",
        "请用胶带把零件粘牢",
    };
    private const string EngineDone = "组装完成！";

    /// <summary>
    /// The tape stretches and shrinks away (1 second) before the built engine is shown.
    /// </summary>
    private const float EngineShowDelay = 1f;

    private void Awake()
    {
        instance = this;
        m_Numbers = (int[])m_PartCounts.Clone();
    }

    private void Start()
    {
        if (m_BtnRestart != null)
        {
            m_BtnRestart.onClick.AddListener(RestartAll);
        }
        // The game is the lesson's view: the loading screen may close once its bar is full, as it
        // does when a lesson camera is shown.
        Singleton<EventMgr>.GetInst().EventTrigger(FireEventType.UpdateCameraScale);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Whether at least count slots named after partName hold their part.
    /// </summary>
    public bool isCompleteUnity(string partName, int count)
    {
        int done = CountFilled<SpecialSienceUISolt>(partName, slot => slot.isRaycast)
            + CountFilled<SpecialSienceUISolt0308>(partName, slot => slot.isRaycast);
        return done >= count;
    }

    /// <summary>
    /// How many slots of type T named after partName hold their part (no longer take raycasts).
    /// </summary>
    private int CountFilled<T>(string partName, Func<T, bool> isRaycast) where T : Component
    {
        int done = 0;
        foreach (T slot in GetComponentsInChildren<T>(true))
        {
            if (!isRaycast(slot) && slot.name.Contains(partName))
            {
                done++;
            }
        }
        return done;
    }

    /// <summary>
    /// Shows the next step of the engine build.
    /// </summary>
    public void ShowText()
    {
        ShowStep(s_EngineParts, s_EngineCounts, s_EngineTips, EngineDone);
    }

    /// <summary>
    /// Shows the next step of the car build.
    /// </summary>
    public void ShowTextTips()
    {
        ShowStep(s_CarParts, s_CarCounts, s_CarTips, CarDone);
    }

    private void ShowStep(string[] parts, int[] counts, string[] tips, string done)
    {
        string tip = done;
        for (int i = 0; i < parts.Length; i++)
        {
            if (!isCompleteUnity(parts[i], counts[i]))
            {
                tip = tips[i];
                break;
            }
        }
        m_TxtTips.text = tip;
        m_TxtTips.gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays the success effect from its start.
    /// </summary>
    public void SuccessEffect()
    {
        m_SuccessEffect.SetActive(false);
        m_SuccessEffect.SetActive(true);
    }

    /// <summary>
    /// The car is built: shows its finished view.
    /// </summary>
    public void SuccessComponent()
    {
        m_SuccessComponent.SetActive(true);
    }

    /// <summary>
    /// The engine is built: shows its finished view once the tape has wrapped.
    /// </summary>
    public void SuccessComponent0308()
    {
        Invoke(nameof(SuccessComponent), EngineShowDelay);
    }

    /// <summary>
    /// A part of this kind was put back in the tool window.
    /// </summary>
    public void AddNumber(string partName)
    {
        ChangeNumber(partName, 1);
    }

    /// <summary>
    /// A part of this kind was taken from the tool window: shows how many are left.
    /// </summary>
    public void ShowNumber(string partName)
    {
        ChangeNumber(partName, -1);
    }

    private void ChangeNumber(string partName, int change)
    {
        for (int i = 0; i < m_PartNames.Length; i++)
        {
            if (partName.Contains(m_PartNames[i]))
            {
                m_Numbers[i] += change;
                m_TxtNumbers[i].text = m_Numbers[i].ToString();
                return;
            }
        }
    }

    private void RestartAll()
    {
        CancelInvoke();
        for (int i = 0; i < m_Numbers.Length; i++)
        {
            m_Numbers[i] = m_PartCounts[i];
            m_TxtNumbers[i].text = m_Numbers[i].ToString();
        }
        m_TxtTips.text = string.Empty;
        m_SuccessEffect.SetActive(false);
        m_SuccessComponent.SetActive(false);
        if (OnRestartAll != null)
        {
            OnRestartAll();
        }
    }
}
