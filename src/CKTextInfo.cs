/*
 * Builds Unity rich-text strings from CRichTextTarget segments. CKTextInfo joins its default
 * segments into a cached default text, and for a key joins that key's tip segments and splits them
 * on '§' into a body (GetText) and a title (GetTitle). CRichTextTarget renders one segment in two
 * styles. Both text methods and the default getter write into the shared m_strText field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CKTextInfo : CKUIBase
{
    public List<CRichTextTarget> m_strDefault = new List<CRichTextTarget>();

    public string m_strDefaultText = string.Empty;

    /// <summary>
    /// Scratch buffer overwritten by every text call, so it only holds the latest call's result.
    /// </summary>
    string m_strText = string.Empty;


    public Dictionary<int, CKUIBase> m_DicUIInfos = new Dictionary<int, CKUIBase>();
    public Dictionary<int, List<CRichTextTarget>> m_DicTipsMap = new Dictionary<int, List<CRichTextTarget>>();
    public string GetDefaultText
    {
        get
        {
            // The joined text is cached in m_strDefaultText; if the segments produce an empty
            // string, the join is redone on each read.
            if (m_strDefaultText.Length <= 0)
            {
                //拼接默认文字

                m_strText = "";
                for (int i = 0, _iCount = m_strDefault.Count; i < _iCount; i++)
                {
                    m_strText += m_strDefault[i].GetStringText;
                }

                m_strDefaultText = m_strText;

                return m_strText;
            }

            return m_strDefaultText;

        }
    }
    public CKUIBase GetUIBaseInfo(int key)
    {
        if (m_DicUIInfos.ContainsKey(key))
        {
            return m_DicUIInfos[key];
        }
        return null;
    }
    public string GetText(int key)
    {
        if (!m_DicTipsMap.ContainsKey(key))
        {
            return string.Empty;
        }
        List<CRichTextTarget> _targets = new List<CRichTextTarget>();
        _targets = m_DicTipsMap[key];
        m_strText = string.Empty;
        for (int i = 0, _iCount = _targets.Count; i < _iCount; i++)
        {
            m_strText += _targets[i].GetDefaultText;
        }
        // Only the part before the first '§' is kept, or the whole string if there is none; the
        // split runs on marked-up text, so a segment "Body§Title" yields
        // "<color=#ffffff><size=40>Body".
        string[] _strs = m_strText.Split('§');
        if (_strs.Length > 1)
            m_strText = _strs[0];
        return m_strText;
    }

    public string GetTitle(int key)
    {
        if (!m_DicTipsMap.ContainsKey(key))
        {
            return string.Empty;
        }
        List<CRichTextTarget> _targets = new List<CRichTextTarget>();
        _targets = m_DicTipsMap[key];
        m_strText = string.Empty;
        for (int i = 0, _iCount = _targets.Count; i < _iCount; i++)
        {
            m_strText += _targets[i].GetDefaultText;
        }
        // Returns the text after the first '§' up to any next one, or empty when there is no '§'.
        string[] _strs = m_strText.Split('§');
        if (_strs.Length > 1)
        {
            m_strText = _strs[1];
        }

        else
            m_strText = string.Empty;
        return m_strText;
    }

}

public class CRichTextTarget
{
    public int m_nSize = 40;
    public string m_strText = string.Empty;
    public string m_strColor = "ffffff";
    public bool m_isB;
    public bool m_isI;
    public string GetStringText
    {
        get
        {
            string _text = m_strText;

            if (m_isB)
                _text = string.Format("<b>{0}</b>", _text);
            if (m_isI)
                _text = string.Format("<i>{0}</i>", _text);
            // Wrapping order is bold, italic, colour, size, so "Hi" in bold, colour ff0000, size
            // 40 gives "<size=40><color=#ff0000><b>Hi</b></color></size>".
            _text = string.Format("<color=#{0}>{1}</color>", m_strColor, _text);
            _text = string.Format("<size={0}>{1}</size>", m_nSize, _text);
            return _text;
        }
    }

    public string GetDefaultText
    {
        get
        {

            // Unlike GetStringText, this ignores bold and italic and puts colour outside size.
            return string.Format("<color=#{2}><size={0}>{1}</size></color>", m_nSize, m_strText, m_strColor);

        }
    }
}
