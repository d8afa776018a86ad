/*
 * Drives a purchase panel that slides to the local origin when entered and slides back when left.
 * It hides itself only after that backward slide finishes. The back button returns to the previous
 * panel through UIMgr.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyBookPanel : BasePanel {

    #region UI组件

    private Button m_Btn_Back;
    private Text m_Txt_BookNum;

    private Button m_Btn_Coupous;
    private Text m_Txt_CoupousName;
    private Text m_Txt_NeedPay;
    private Text m_Txt_RealPay;


    #endregion

    #region 组件自动绑定
    void GetBindComponents(GameObject go)
    {
        var bind = go.GetComponent<ComponentAutoBindTool>();
        // Indices 0 to 5 must match the order of the bindings on the ComponentAutoBindTool, or
        // each field receives the wrong component.
        m_Btn_Back = bind.GetBindComponent<Button>(0);
        m_Txt_BookNum = bind.GetBindComponent<Text>(1);
        m_Btn_Coupous = bind.GetBindComponent<Button>(2);
        m_Txt_CoupousName = bind.GetBindComponent<Text>(3);
        m_Txt_NeedPay = bind.GetBindComponent<Text>(4);
        m_Txt_RealPay = bind.GetBindComponent<Text>(5);
    }
    #endregion

    public override void Init()
    {
        GetBindComponents(gameObject);
        RegisterUIEvents();
        // The tween is paused and not auto-killed, so OnEnter and OnExit can replay this one tween
        // forwards and backwards on the same RectTransform.
        var tween = thisRect.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.InOutQuad).SetAutoKill(false).Pause();
        // Fires when backward play reaches the start, so visuals, interaction and blocking are
        // switched off only after the exit slide completes.
        tween.onRewind += () =>
        {
            SetPanelVisual(false);
            SetPanelInteract(false);
            SetBlock(false);
        };
    }

    void RegisterUIEvents()
    {
        m_Btn_Back.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
        });
        m_Btn_Coupous.onClick.AddListener(() =>
        {
        });

    }


    #region 公共函数

    public override void OnEnter()
    {
        base.OnEnter();
        thisRect.DOPlayForward();
    }
    public override void OnExit()
    {
        base.OnExit();
        thisRect.DOPlayBackwards();
    }
    #endregion
}
