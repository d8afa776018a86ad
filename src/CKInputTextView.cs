using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 填充题——输入框
public class CKInputTextView : MonoBehaviour
{
    [SerializeField] private Text t;

    /// <summary>
    /// 原对象
    /// </summary>
    [SerializeField] private GameObject inputTarget;

    [SerializeField] private string uiRootCanvasPath;
    [SerializeField] private Vector2 offset;
    public System.Action onViewSet;

    private string rp = "_";
    private Canvas uiRootCanvas;
    private List<GameObject> inputTargets;
    private bool isStarted;

    private void Start()
    {
        inputTarget.SetActive(false);
        GameObject obj = GameObject.Find(uiRootCanvasPath);
        if (obj == null)
        {
            Debug.LogError("场景中不存在路径对应的对象：" + uiRootCanvasPath);
            return;
        }

        uiRootCanvas = obj.GetComponent<Canvas>();
        isStarted = true;
        inputTargets = new List<GameObject>();
        UpdateView();
    }

    public Text TextView
    {
        get { return t; }
    }

    public void SetText(string txt)
    {
        t.text = txt;
        if (isStarted)
        {
            UpdateView();
        }
    }


    public List<GameObject> GetInputTargets()
    {
        return inputTargets;
    }

    private void UpdateView()
    {
        if (inputTargets != null)
        {
            if (inputTargets.Count > 0)
            {
                for (int i = inputTargets.Count - 1; i > -1; i--)
                {
                    Destroy(inputTargets[i]);
                }

                inputTargets.Clear();
            }
        }
        else
        {
            inputTargets = new List<GameObject>();
        }

        TextGenerator tg = new TextGenerator(t.text.Length);
        Vector2 extents = t.gameObject.GetComponent<RectTransform>().rect.size;
        tg.Populate(t.text, t.GetGenerationSettings(extents));

        List<ReplaceInfo> replaceInfos = GetReplaceInfos(t.text);
        if (replaceInfos.Count > 0)
        {
            for (int i = 0; i < replaceInfos.Count; i++)
            {
                ReplaceInfo replace = replaceInfos[i];
                int beginIndex = replace.startIndex;
                int endIndex = replace.endIndex;
                Rect rect1 = GetCharRect(tg, beginIndex);
                Rect rect2 = GetCharRect(tg, endIndex);
                replace.rect = GetCharsRect(tg, rect1, rect2);
                AddCharView(replace);
            }
        }

        onViewSet?.Invoke();
    }


    private void AddCharView(ReplaceInfo replaceInfo)
    {
        GameObject item = Instantiate(inputTarget, inputTarget.transform.parent);
        item.gameObject.SetActive(true);
        item.name = "rItem_" + replaceInfo.id;
        RectTransform rt = item.gameObject.GetComponent<RectTransform>();

        Vector2 sizeDelta = rt.sizeDelta;
        sizeDelta.x = replaceInfo.rect.width / uiRootCanvas.scaleFactor;
        rt.sizeDelta = sizeDelta;

        item.transform.localPosition = new Vector3(replaceInfo.rect.x+offset.x, replaceInfo.rect.y - replaceInfo.rect.height + offset.y, 0)/ uiRootCanvas.scaleFactor;


        inputTargets.Add(item);
    }

    private Rect GetCharsRect(TextGenerator textGen, Rect rect1, Rect rect2)
    {
        Rect rect;
        rect = new Rect();
        rect.x = rect1.x;
        rect.y = Mathf.Max(rect1.y, rect2.y);
        rect.width = rect2.x + rect2.width - rect.x;
        rect.height = rect.y - Mathf.Min(rect1.y - rect1.height, rect2.y - rect2.height);
        return rect;
    }

    private Rect GetCharRect(TextGenerator textGen, int charIndex)
    {
        Vector3 pos1 = textGen.verts[charIndex * 4].position;
        Vector3 pos2 = textGen.verts[charIndex * 4 + 1].position;
        Vector3 pos3 = textGen.verts[charIndex * 4 + 2].position;
        Vector3 pos4 = textGen.verts[charIndex * 4 + 3].position;
        float minX = Mathf.Min(pos1.x, pos4.x);
        float maxX = Mathf.Max(pos2.x, pos3.x);
        float minY = Mathf.Min(pos3.y, pos4.y);
        float maxY = Mathf.Max(pos1.y, pos2.y);

        return new Rect()
        {
            x = minX,
            y = maxY,
            width = maxX - minX,
            height = maxY - minY
        };
    }

    private List<ReplaceInfo> GetReplaceInfos(string str, string rp = "_")
    {
        bool has = true;
        int startIndex = 0;
        List<ReplaceInfo> infos = new List<ReplaceInfo>();
        int s = 0;
        while (has)
        {
            GetMatchIndexes(t.text, startIndex, out var rStartIndex, out var eStartIndex);
            has = rStartIndex > -1;

            if (has)
            {
                infos.Add(new ReplaceInfo()
                {
                    startIndex = rStartIndex,
                    endIndex = eStartIndex,
                    id = s
                });
                s++;
                startIndex = eStartIndex + 1;
                if (startIndex >= t.text.Length - 1)
                {
                    break;
                }
            }
        }

        return infos;
    }

    /// <summary>
    /// 查询是否有匹配项。并返回匹配项的起始索引和结束索引
    /// </summary>
    /// <param name="str"></param>
    /// <param name="startIndex"></param>
    /// <param name="rStartIndex"></param>
    /// <param name="eStartIndex"></param>
    /// <returns></returns>
    private bool GetMatchIndexes(string str, int startIndex, out int rStartIndex, out int eStartIndex)
    {
        bool hasMatch = false;
        rStartIndex = -1;
        eStartIndex = -1;
        if (!string.IsNullOrEmpty(str))
        {
            rStartIndex = str.IndexOf("_", startIndex);
            if (rStartIndex > -1)
            {
                for (int i = rStartIndex; i < str.Length; i++)
                {
                    if (str[i].ToString() != "_")
                    {
                        eStartIndex = i - 1;
                        break;
                    }
                }

                if (eStartIndex == -1)
                {
                    eStartIndex = str.Length - 1;
                }

                hasMatch = true;
            }
        }

        return hasMatch;
    }

    /// <summary>
    /// 替换信息
    /// </summary>
    private class ReplaceInfo
    {
        public int startIndex;
        public int endIndex;
        public Rect rect;
        public int id;

        public override string ToString()
        {
            return "id=" + id + ",startIndex=" + startIndex + ",endIndex=" + endIndex + ",rect=" + rect;
        }
    }
}
