using System;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// The device's local store, kept as XML files under the persistent data path: the user file holds
/// the login token and how often the guide was opened, the AB file the downloaded lesson bundles
/// (url, local path, version, last download).
/// </summary>
public class CXMLInfoManager
{
    public static CXMLInfoManager instance = new CXMLInfoManager();

    private const string UserFileName = "UserInfo.xml";
    private const string ABFileName = "ABInfo.xml";

    private static string FilePath(string fileName)
    {
        return Path.Combine(HttpCode.writeableFilePath, fileName);
    }

    private static XmlDocument Load(string fileName)
    {
        XmlDocument doc = new XmlDocument();
        string path = FilePath(fileName);
        try
        {
            if (File.Exists(path))
            {
                doc.Load(path);
                return doc;
            }
        }
        catch (Exception e)
        {
            DebugHelper.LogError("CXMLInfoManager: " + path + " unreadable, starting empty. " + e.Message);
        }
        doc = new XmlDocument();
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
        doc.AppendChild(doc.CreateElement("root"));
        return doc;
    }

    private static void Save(XmlDocument doc, string fileName)
    {
        Directory.CreateDirectory(HttpCode.writeableFilePath);
        doc.Save(FilePath(fileName));
    }

    private static string GetValue(XmlDocument doc, string name)
    {
        XmlNode node = doc.DocumentElement.SelectSingleNode(name);
        return node == null ? null : node.InnerText;
    }

    private static void SetValue(string name, string value)
    {
        XmlDocument doc = Load(UserFileName);
        XmlNode node = doc.DocumentElement.SelectSingleNode(name);
        if (node == null)
        {
            node = doc.CreateElement(name);
            doc.DocumentElement.AppendChild(node);
        }
        node.InnerText = value ?? string.Empty;
        Save(doc, UserFileName);
    }

    /// <summary>
    /// Keeps the login token; an empty token forgets it (log out).
    /// </summary>
    public void UpdateTokenXMLInfo(string token)
    {
        SetValue("Token", token);
    }

    public void UpdateGUIXMLInfo(string openCount)
    {
        SetValue("OpenCount", openCount);
    }

    /// <summary>
    /// Reads the user file into the session (open count and saved token), then calls back.
    /// </summary>
    public void LoadGUIXML(Action onLoaded)
    {
        XmlDocument doc = Load(UserFileName);
        CUserInfo user = CUserInfoManager.instance.m_UserInfo;
        user.StrOpenCount = GetValue(doc, "OpenCount");
        string token = GetValue(doc, "Token");
        if (!string.IsNullOrEmpty(token))
        {
            user.m_Token = token;
        }
        onLoaded?.Invoke();
    }

    /// <summary>
    /// The saved login token, or an empty string.
    /// </summary>
    public string GetSavedToken()
    {
        return GetValue(Load(UserFileName), "Token") ?? string.Empty;
    }

    /// <summary>
    /// Hands every saved bundle record to CABManager.
    /// </summary>
    public void LoadABXML()
    {
        XmlDocument doc = Load(ABFileName);
        foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("AB"))
        {
            CABInfo info = new CABInfo();
            info.m_ABURL = e.GetAttribute("url");
            info.m_ABPath = e.GetAttribute("path");
            info.m_ABVersion = e.GetAttribute("version");
            DateTime.TryParse(e.GetAttribute("time"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out info.m_LastUseTime);
            CABManager.instance.SetLocalAbInfo(info);
        }
    }

    /// <summary>
    /// Adds or replaces the record of one bundle, keyed by its url.
    /// </summary>
    public void UpdateABXMLInfo(CABInfo info)
    {
        XmlDocument doc = Load(ABFileName);
        XmlElement element = null;
        foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("AB"))
        {
            if (e.GetAttribute("url") == info.m_ABURL)
            {
                element = e;
                break;
            }
        }
        if (element == null)
        {
            element = doc.CreateElement("AB");
            doc.DocumentElement.AppendChild(element);
        }
        element.SetAttribute("url", info.m_ABURL);
        element.SetAttribute("path", info.m_ABPath);
        element.SetAttribute("version", info.m_ABVersion);
        element.SetAttribute("time", info.m_LastUseTime.ToString("o", CultureInfo.InvariantCulture));
        Save(doc, ABFileName);
    }
}
