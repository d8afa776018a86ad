/*
 * Keeps a toggle's label colour, label scale and optional highlight background in step with
 * whether the toggle is on. Start applies the background once and subscribes to value changes, and
 * OnEnable reapplies colour and scale at the end of the frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CToggleText : MonoBehaviour
{
    public Color m_ChooseColor = Color.white;
    public Image m_ChooseBg;
    public float m_ChooseScale = 1;

    public Color m_NormalColor = Color.black;
    public float m_NormalScale = 1;
    private Text m_TargetText;
    private Toggle m_Toggle;

    private void Awake()
    {
        m_Toggle = GetComponent<Toggle>();
        m_TargetText = GetComponentInChildren<Text>();
    }

    // Start is called before the first frame update
    private void Start()
    {
        if (m_ChooseBg != null)
            m_ChooseBg.enabled = m_Toggle.isOn;
        m_Toggle.onValueChanged.AddListener(a =>
        {
            m_TargetText.color = m_Toggle.isOn ? m_ChooseColor : m_NormalColor;
            // Scale is changed only when the two scales differ, so with both left at 1 the label
            // keeps the scale it was given in the scene.
            if (m_NormalScale != m_ChooseScale)
                m_TargetText.transform.localScale = m_Toggle.isOn
                    ? Vector3.one * m_ChooseScale
                    : Vector3.one * m_NormalScale;

            if (m_ChooseBg != null)
                m_ChooseBg.enabled = m_Toggle.isOn;
        });
    }

    private void OnEnable()
    {
        StartCoroutine(SetColor());
    }

    private IEnumerator SetColor()
    {
        // Waiting for the end of the frame reads isOn after the frame's other scripts have run, so
        // a state set while enabling is shown.
        yield return new WaitForEndOfFrame();
        m_TargetText.color = m_Toggle.isOn ? m_ChooseColor : m_NormalColor;
        if (m_NormalScale != m_ChooseScale)
            m_TargetText.transform.localScale = m_Toggle.isOn
                ? Vector3.one * m_ChooseScale
                : Vector3.one * m_NormalScale;
    }
}
