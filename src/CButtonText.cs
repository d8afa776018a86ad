/*
 * Gives a button a chosen look on click by swapping its background sprite, text colour and scale,
 * and Init restores the normal look. Awake must run first, because it caches the button, the first
 * child Text and the background Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CButtonText : MonoBehaviour
{
    [Header("点击是否改变按钮的背景图")] [SerializeField] protected bool IsChangeBtnBg = true;

    [Header("点击是否改变按钮文体的颜色")] [SerializeField] protected bool IsChangeTextColor = true;
    [SerializeField] protected Image m_BtnBg;

    [SerializeField] protected Color m_ChooseColor = Color.white;
    [SerializeField] protected float m_ChooseScale = 1;
    [SerializeField] protected Sprite m_ChooseSprite;
    [SerializeField] protected Color m_NormalColor = Color.black;
    [SerializeField] protected float m_NormalScale = 1;
    [SerializeField] protected Sprite m_NormalSprite;
    private Text m_ChooseText;
    private Button m_Button;

    private void Awake()
    {
        m_Button = GetComponent<Button>();
        m_ChooseText = GetComponentInChildren<Text>();
        // Falls back to the Image on this object when no background was assigned.
        m_BtnBg = m_BtnBg == null ? m_BtnBg = GetComponent<Image>() : m_BtnBg;
        if (m_Button != null) m_Button.onClick.AddListener(() => { SelectEffect(); });
    }

    public void Init()
    {
        // Unlike SelectEffect, this restores the normal sprite and colour whatever the
        // IsChangeBtnBg and IsChangeTextColor flags say.
        m_BtnBg.sprite = m_NormalSprite;
        m_ChooseText.color = m_NormalColor;
        if (m_NormalScale != m_ChooseScale) m_Button.transform.localScale = Vector3.one * m_NormalScale;
    }

    public void ResetDefault()
    {
        Init();
    }

    public void SelectEffect()
    {
        if (IsChangeBtnBg) m_BtnBg.sprite = m_ChooseSprite;
        if (IsChangeTextColor) m_ChooseText.color = m_ChooseColor;
        if (m_NormalScale != m_ChooseScale) m_Button.transform.localScale = Vector3.one * m_ChooseScale;
    }
}
