/*
 * Keeps an in-memory XmlDocument index of cached resources. Each resource element under the root
 * holds url, version, IdName, path and date children. Awake loads hot.xml from HttpCode.dataPath,
 * creates it when absent, and falls back to an empty document if reading fails. ResDownLoad looks
 * entries up with FindRes, adds them with AddItem after writing a file, removes stale ones with
 * RemoveItem, and asks HasFileName when deleting unlisted files. Edits touch only memory and set
 * change; WriteXmlAsync saves the whole document on a worker thread when change is set.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;
public class XmlFileDB : MonoBehaviour
{

    public static XmlFileDB _instance;
    public static XmlFileDB instance => _instance;
    private string _xmlPath;
    private string xmlPath
    {
        get
        {
            if (_xmlPath == null)
            {
                //windows路径中不允许出现:
                _xmlPath = xmlDir + "/hot.xml";
            }
            return _xmlPath;
        }
    }
    private string _xmlDir;
    private string xmlDir
    {
        get
        {
            if (_xmlDir == null)
            {
                _xmlDir = HttpCode.dataPath;
            }
            return _xmlDir;
        }
    }
    private bool _change;
    /// <summary>
    /// Setting true also drops the cached IdName list, so HasFileName queries again after any edit;
    /// assigning false does nothing.
    /// </summary>
    private bool change
    {
        get
        {
            return _change;
        }
        set
        {
            if (value)
            {
                _change = true;
                allFileName = null;
            }
        }
    }
    private void Awake()
    {
        _instance = this;
        // Reading the property fills the lazily cached directory before ReadXmlFile uses it.
        var _ = xmlDir;
        //加载资源文件
        ReadXmlFile();
    }

    void Start()
    {

    }
    /// <summary>
    /// Replaces xmlDoc with a document holding only an empty root element, the shape every query
    /// here expects.
    /// </summary>
    void InitXmlDoc()
    {
        xmlDoc = new XmlDocument();
        //<?xml version="1.0" encoding="utf-8" standalone="yes" ?>
        xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        XmlElement root = xmlDoc.CreateElement("root");
        xmlDoc.AppendChild(root);
    }
    /// <summary>
    /// Any failure, including a malformed file, leaves an empty in-memory document and deletes
    /// hot.xml, so the next start creates it again.
    /// </summary>
    void ReadXmlFile()
    {
        //对于了文件不存在和没有访问权限 都会有异常
        try
        {
            if (!Directory.Exists(xmlDir))
            {
                Directory.CreateDirectory(xmlDir);
            }
            //如果不存在 则会创建
            if (!File.Exists(xmlPath))
            {
                //创建xml文件
                FileStream xmlFile;
                StreamWriter xmlWriter;
                xmlFile = File.Create(xmlPath);
                xmlWriter = new StreamWriter(xmlFile, Encoding.UTF8);
                // A new file receives the empty root document built by InitXmlDoc.
                InitXmlDoc();
                xmlDoc.Save(xmlWriter);
                xmlFile.Dispose();
            }
            else
            {
                //文件已经存在直接加载
                FileStream file;
                StreamReader reader;
                file = new FileStream(xmlPath, FileMode.Open);
                try
                {
                    reader = new StreamReader(file, Encoding.UTF8);
                    // With no resolver, Load does not fetch external resources such as a DTD that
                    // the file might reference.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(reader);
                }
                finally
                {
                    file.Dispose();
                }
            }
        }
        catch
        {
            InitXmlDoc();
            if (File.Exists(xmlPath))
            {
                File.Delete(xmlPath);
            }
            Debug.LogError("XmlFileDB: 文件权限或创建异常");
        }
    }

    public bool IsExist(string url)
    {
        return false;
    }
    public bool IsExits(string url, string version)
    {
        return false;
    }
    /// <summary>
    /// 比较真实地址包含本地真实路径
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool HasFileName(string name)
    {
        // The IdName nodes are queried once and reused until an edit sets change. Matching is
        // exact and case-sensitive, against bare file names, which are the GUID names WriteFile
        // creates.
        if (allFileName == null)
        {
            allFileName = xmlDoc.SelectNodes("/root/resource/IdName");
        }
        foreach (XmlElement item in allFileName)
        {
            if (item.InnerText.Equals(name))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 创建元素
    /// </summary>
    /// <param name="url"></param>
    /// <param name="version"></param>
    /// <param name="idName"></param>
    /// <param name="path"></param>
    /// <param name="date"></param>
    /// <returns></returns>
    XmlElement CreateElement(string url, string version, string idName, string path, string date)
    {
        //创建每一组的父元素
        XmlElement parent = xmlDoc.CreateElement("resource");

        // Builds an unattached resource element; AddItem is what appends it to the root.
        XmlElement url_element = xmlDoc.CreateElement("url");
        XmlElement version_element = xmlDoc.CreateElement("version");
        XmlElement idName_element = xmlDoc.CreateElement("IdName");
        XmlElement path_element = xmlDoc.CreateElement("path");
        XmlElement date_element = xmlDoc.CreateElement("date");

        url_element.InnerText = url;
        version_element.InnerText = version;
        idName_element.InnerText = idName;
        path_element.InnerText = path;
        date_element.InnerText = date;

        //添加到父元素上 构成 一个父元素 极其后面的子元素
        parent.AppendChild(url_element);
        parent.AppendChild(version_element);
        parent.AppendChild(idName_element);
        parent.AppendChild(path_element);
        parent.AppendChild(date_element);
        return parent;
    }
    /// <summary>
    /// 都添加到最后面
    /// </summary>
    /// <param name="url"></param>
    /// <param name="version"></param>
    /// <param name="idName"></param>
    /// <param name="path"></param>
    /// <param name="date"></param>
    /// <returns></returns>
    public XmlElement AddItem(string url, string version, string idName, string path, string date)
    {
        //根据xmlElement中的某个节点查找该元素
        XmlNode root = xmlDoc.SelectSingleNode("/root");
        // Appends without checking for the URL, so a repeated URL gets a second entry; FindRes
        // returns the first one, while RemoveItem removes every match.
        XmlElement father = CreateElement(url, version, idName, path, date);
        root.AppendChild(father);
        change = true;
        return father;
    }
    /// <summary>
    /// 写入文件需要迅速则会导致ui卡顿需要异步高效写入文件
    /// change 只有是发生编辑时才会写入
    /// </summary>
    /// <returns></returns>
    public async Task<bool> WriteXmlAsync()
    {
        //只有发现需要发生改变时才会进行写入更新
        if (!change)
        {
            // Returns false without writing when no edit has been made since startup.
            return false;
        }
        //存在文件则会覆盖被写入
       return await Task.Run(() =>
        {
            try
            {
                // FileMode.Create overwrites an existing hot.xml; any exception is logged and
                // reported as false.
                FileStream file = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                StreamWriter writer = new StreamWriter(file, Encoding.UTF8);
                //写入路径记录
                xmlDoc.Save(writer);
                file.Dispose();
                return true;
            }
            catch
            {
                Debug.LogError("hot res xml writer error !!!");
                return false;
            }
        });
    }
    /// <summary>
    /// 获取父节点
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    XmlElement FindUriParent(string url)
    {
        // Resources without a url child are skipped; the first match wins.
        XmlNodeList allParent = xmlDoc.SelectNodes("/root/resource");
        foreach (XmlElement father in allParent)
        {
            //定义好的第一个子节点
            XmlNode urlNode = father.SelectSingleNode("./url");
            if (urlNode != null)
            {
                if (urlNode.InnerText.Equals(url))
                {
                    return father;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 如果存在则会 覆盖其:路径 版本号 本地路径  日期
    /// </summary>
    /// <param name="url"></param>
    /// <param name="version"></param>
    /// <param name="idName"></param>
    /// <param name="path"></param>
    /// <param name="date"></param>
    /// <returns></returns>
    public XmlElement UpdataXml(string url, string version, string idName, string path, string date)
    {
        // Updates the first resource whose url matches by overwriting all five children, or
        // appends a new one through AddItem when none matches.
        XmlNodeList allFatherNode = xmlDoc.SelectNodes("/root/resource");
        XmlElement fatherNode = null;
        foreach (XmlElement item in allFatherNode)
        {
            if (item.SelectSingleNode("./url").InnerText.Equals(url))
            {
                fatherNode = item;
                break;
            }
        }
        //没有则会创建一个
        if (fatherNode == null)
        {
            return AddItem(url, version, idName, path, date);
        }
        fatherNode.SelectSingleNode("./url").InnerText = url;
        fatherNode.SelectSingleNode("./version").InnerText = version;
        fatherNode.SelectSingleNode("./IdName").InnerText = idName;
        fatherNode.SelectSingleNode("./path").InnerText = path;
        fatherNode.SelectSingleNode("./date").InnerText = date;
        change = true;
        return fatherNode;
    }
    /// <summary>
    /// 通过 url 删除
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public bool RemoveItem(string url)
    {
        bool isSuccess = false;
        try
        {
            // Every resource with this URL is removed, not only the first. Resources are children
            // of the document element, so they are removed from there. If an exception occurs, it
            // is logged, and the method still returns true if an earlier match was already
            // removed.
            XmlNodeList allFathNode = xmlDoc.SelectNodes("/root/resource");
            foreach (XmlElement item in allFathNode)
            {
                if (item.SelectSingleNode("./url").InnerText.Equals(url))
                {
                    XmlNode oldResource = xmlDoc.DocumentElement;
                    //通过父亲节点去移除自己
                    oldResource.RemoveChild(item);
                    isSuccess = true;
                    change = true;
                }
            }
        }
        catch
        {
            Debug.Log("删除节点失败");
        }
        return isSuccess;
    }
    /// <summary>
    /// Starts empty; ReadXmlFile loads into it, or InitXmlDoc replaces it.
    /// </summary>
    XmlDocument xmlDoc = new XmlDocument();
    /// <summary>
    /// 查找某个网址相对应的数据
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public ResInfo FindRes(string url)
    {
        XmlElement parent = FindUriParent(url);
        if (parent == null)
        {
            return null;
        }
        // Returns a detached snapshot without IdName; editing it does not change the document.
        return new ResInfo
        {
            url = parent.SelectSingleNode("./url").InnerText,
            version = parent.SelectSingleNode("./version").InnerText,
            path = parent.SelectSingleNode("./path").InnerText,
            date = parent.SelectSingleNode("./date").InnerText
        };
    }
    /// <summary>
    /// Cache for HasFileName; set to null by the change setter.
    /// </summary>
    XmlNodeList allFileName;
    /// <summary>
    /// 所有文件路径
    /// </summary>
    public class ResInfo
    {
        /// <summary>
        /// Fields default to empty strings rather than null.
        /// </summary>
        public string version = "";
        public string url = "";
        public string path = "";
        public string date = "";
    }
}
