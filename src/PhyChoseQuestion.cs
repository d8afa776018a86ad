/*
 * Grades a multiple-choice question. Each toggle in m_toggles gets a listener that compares the
 * toggle's name with m_trueAnswer, shows the correct or error mark, and records the outcome in
 * isTrue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhyChoseQuestion : MonoBehaviour
{
    public string m_trueAnswer;
    public List<Toggle> m_toggles = new List<Toggle>();
    public bool isTrue;
    public GameObject m_Error;
    public GameObject m_Correct;
    void Start()
    {
        foreach (var toggle in m_toggles)
        {
            // The lambda captures the current foreach toggle, so each listener checks its own
            // name.
            toggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                // Any other change, including the correct toggle turning off, shows the error
                // mark and resets isTrue to false.
                if (isOn && toggle.name.Equals(m_trueAnswer))
                {
                    Debug.LogError("123");
                    isTrue = true;
                    m_Error.SetActive(false);
                    m_Correct.SetActive(true);
                }
                else
                {
                    isTrue = false;
                    m_Error.SetActive(true);
                    m_Correct.SetActive(false);
                }

            });
        }
    }

}
