/*
 * Fills rows of a results table. Start collects, for each row transform, the Text under each child
 * after the first. InitInfo writes a list of strings into the row at index i and then advances i.
 * ResStart blanks every row filled so far and resets the counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhyTableManager : MonoBehaviour
{
    public List<Transform> m_TableList = new List<Transform>();
    private List<Text[]> m_TableInfo = new List<Text[]>();
    [HideInInspector]
    public int i = 0;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_TableList.Count; i++)
        {
            Text[] m_Txt = new Text[m_TableList[i].childCount];
            for (int j = 1; j < m_Txt.Length; j++)
            {
                // Child j goes to entry j - 1, so the last entry stays null; the loops that write
                // text stop at Length - 1.
                m_Txt[j - 1] = m_TableList[i].GetChild(j).GetChild(0).GetComponent<Text>();
            }
            m_TableInfo.Add(m_Txt);
        }

    }

    public int InitInfo(List<string> info)
    {
        // The info list needs at least Length - 1 strings for the current row.
        for (int j = 0; j < m_TableInfo[i].Length - 1; j++)
        {
            Debug.LogError(info[j]);
            m_TableInfo[i][j].text = info[j];
        }
        i++;
        return i;
    }
    /// <summary>
    /// 重新开始
    /// </summary>
    public void ResStart()
    {
        for (int i = 0; i < this.i; i++)
        {
            for (int j = 0; j < m_TableInfo[i].Length - 1; j++)
            {
                m_TableInfo[i][j].text = "";
            }
        }
        this.i = 0;

        Debug.LogError("ResStart--" + this.i);
    }
}
