/*
 * Shows one of several blackboards, each paired by index with a tab button. Init fills the
 * blackboards and button labels from the step infos and wires the first three buttons.
 * OnShowBlackborad shows each blackboard whose button type matches and swaps the button sprites to
 * match. OnActive always opens on the first info's type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CKSpecialChemistryPanel : MonoBehaviour
{
    public Button[] m_Buttons;
    public CKSpecialChemistryBlackboard[] m_blackboards;
    public Sprite m_HighLightSprite;
    public Sprite m_NormalSprite;

    List<CKSpecialChemistryInfo> csInfo = new List<CKSpecialChemistryInfo>();

    void Start()
    {

    }

    void OnDestroy()
    {
        m_blackboards = null;
        csInfo = null;
    }

    public void Init(List<CKSpecialChemistryInfo> infos)
    {
        // infos must have at least as many entries as m_blackboards, and m_Buttons at least as
        // many as both. Because buttons 0 to 2 are wired by fixed index, at least three of each
        // are needed.
        this.csInfo = infos;

        for (int i = 0; i < m_blackboards.Length; i++)
        {
            m_blackboards[i].Init(csInfo[i]);
            m_Buttons[i].GetComponentInChildren<Text>().text = csInfo[i].m_btnName;
        }
        m_Buttons[0].onClick.AddListener(() => 
        {
            OnShowBlackborad(csInfo[0].m_btnType);
        });

        m_Buttons[1].onClick.AddListener(() =>
        {
            OnShowBlackborad(csInfo[1].m_btnType);
        });

        m_Buttons[2].onClick.AddListener(() =>
        {
            OnShowBlackborad(csInfo[2].m_btnType);
        });

        gameObject.SetActive(false);
    }

    public void OnActive(bool isActive)
    {
        for (int i = 0; i < m_blackboards.Length; i++)
        {
            m_blackboards[i].gameObject.SetActive(false);
        }
        gameObject.SetActive(isActive);
        if (isActive)
        {
            // Opening always starts on the first info's blackboard, whatever was selected before.
            OnShowBlackborad(csInfo[0].m_btnType);
        }
    }

    public void OnShowBlackborad(eSpecialCheBtnType type)
    {
        for (int i = 0; i < m_blackboards.Length; i++)
        {
            // Matching is by button type, not by index, so if two blackboards share a type, both
            // are shown and both buttons are highlighted.
            if (m_blackboards[i].scInfo.m_btnType == type)
            {
                m_blackboards[i].OnActive(true);
                m_Buttons[i].GetComponent<Image>().sprite = m_HighLightSprite;
            }
            else
            {
                m_blackboards[i].OnActive(false);
                m_Buttons[i].GetComponent<Image>().sprite = m_NormalSprite;
            }
        }
    }
}
