/*
 * Blackboard view that shows a panel's text content with each '|' turned into a line break, and
 * stays hidden until OnActive shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKSpecialChemistryBlackboard : MonoBehaviour
{
    public Text m_Text;

    private CKSpecialChemistryPanel panel;
    public CKSpecialChemistryInfo scInfo;
    void Awake()
    {
        panel = this.GetComponentInParent<CKSpecialChemistryPanel>();
    }

    void Start()
    {
        
    }

    public void Init(CKSpecialChemistryInfo info)
    {
        this.scInfo = info;
        if (!string.IsNullOrEmpty(scInfo.m_content))
        {
            string temp = "";
            // Splitting and rejoining puts a newline only between segments, e.g. "a|b|c" becomes
            // three lines a, b, c with no trailing break.
            if (scInfo.m_content.Contains("|"))
            {
                string[] tempArr = scInfo.m_content.Split('|');
                for (int i=0;i< tempArr.Length; i++)
                {
                    temp += tempArr[i];
                    if (i< (tempArr.Length - 1))
                    {
                        temp += "\n";
                    }
                }
            }else
                temp = scInfo.m_content;
            m_Text.text = temp;
        }
        // Init always hides the board, even when the content is empty and the text is left as it
        // was.
        this.gameObject.SetActive(false);
    }


    public void OnActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    void OnDestroy()
    {
        panel = null;
        scInfo = null;
    }
}
