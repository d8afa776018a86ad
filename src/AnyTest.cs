/*
 * Holds two test behaviours. One opens a safe-browsing view for a serialized URL on Start. The
 * other places a UI Text on screen and reports screen sizes. The Text-placing path runs LerpMove,
 * then GetPosAtText(string), which uses IndexOf_which to find the fragment and GetPosAtText(int)
 * to turn character indices into world points from generated glyph vertices. The coroutine then
 * eases the moved Text toward the canvas origin. The fields text, textComp and canvas are shared
 * by that path and must be assigned in the inspector before LerpMove runs.
 */
using LitJson;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UniWebViewSafeBrowingComponent : MonoBehaviour
{
    [SerializeField]
    string url;

    void Start()
    {
        // An empty URL logs an error and returns before any browsing object is created.
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("The `url` is empty or null. Set a valid url in the prefab before you initialize it.");
            return;
        }
        UniWebViewSafeBrowsing.Create(url).Show();
    }
}

public class AnyTest : MonoBehaviour {
    public int which;

    public Text textComp;
    public Canvas canvas;

    public Text text;

    // Start is called before the first frame update
    void Start()
    {
        VLog.LogError("!!!!!!!!!!!!!!!!!!!!!");
    }

    /// <summary>
    /// Width is the sum of each character measured alone, and height is the tallest single
    /// character. Both are divided by pixelsPerUnit, so "ab" measuring 10 px and 12 px at
    /// pixelsPerUnit 2 gives a width of 11.
    /// </summary>
    public static Vector2 CalTextStringSize(Text t, string str) {
        /*
         * 网上可以找到两种方案：
使用Text们的cachedTextGenerator.GetPreferredWidth()方法，或者使用cachedTextGeneratorForLayout.GetPreferredWidth()。
区别在于使用cachedTextGeneratorForLayout.GetPreferredWidth()方法计算后，会影响到布局后的Text的宽度计算。Text的布局宽度自动适应时，用cachedTextGeneratorForLayout获取到的文本长度在添加字符末尾添加空格时影响最大。
         */
        var tg = t.cachedTextGenerator;

        // The current rect size is passed as generation extents so the settings match the
        // component's own wrapping.
        var size = t.rectTransform.rect.size;

        TextGenerationSettings setttings = t.GetGenerationSettings(size);

        float tmpw = 0;
        float tmph = 0;

        foreach (var c in str) {
            var str1 = c.ToString();
            var lw = tg.GetPreferredWidth(str1, setttings) / t.pixelsPerUnit;
            tmpw += lw;

            var lh = tg.GetPreferredHeight(str1, setttings) / t.pixelsPerUnit;

            if (lh > tmph) tmph = lh;
        }

        return new Vector2(tmpw, tmph);
    }

    //strFragment - 匹配整体
    /// <param name="canvas"></param>
    /// <param name="text"></param>
    /// <param name="strFragment"></param>从text.text里找的字
    /// <param name="whichIndex"></param>
    /// <param name="repeat"></param>对于找到的字重复上一个字符直到不同
    /// <param name="realSubStr"></param>实际找到的字
    /// <returns></returns>
    public Vector3 GetPosAtText(Canvas canvas, Text text, string strFragment, int whichIndex, bool repeat, out string realSubStr) {
        // IndexOf_which returns a 0-based index, while GetPosAtText(int) takes a 1-based character
        // number. So index+1 is the fragment's first character and index+Length is its last, and
        // their centres are averaged. With "ab" at index 3, characters 4 and 5 are averaged.
        var index = IndexOf_which(text.text, strFragment, whichIndex, repeat, out realSubStr);

        var pos = Vector3.zero;

        // When nothing matches, index is -1 and the int overload skips the vertex lookup. The
        // result is then the Text's own local origin in world space.
        if (index > -1) {
            var pos1 = GetPosAtText(canvas, text, index + 1);
            var pos2 = GetPosAtText(canvas, text, index + strFragment.Length);
            pos = (pos1 + pos2) * 0.5f;
        } else {
            //找不到匹配
            pos = GetPosAtText(canvas, text, index);
        }

        return pos;
    }

    /// <summary>
    /// 返回str中第which次出现子字符串的位置
    /// </summary>
    /// <param name="str"></param>
    /// <param name="subStr"></param>
    /// <param name="which"></param>
    /// <returns></returns>
    public static int IndexOf_which(string str, string subStr, int which, bool repeat, out string realSubStr) {
        // Runs the search which+1 times. Each earlier pass jumps past its match, and with repeat
        // it also skips back-to-back copies, so a run counts once. Trace: "aaXaa", sub "a", which
        // 1, repeat true. Pass 0 finds 0 and skips to 2. Pass 1 finds 3 and collects "aa". Without
        // repeat the result would be 1. A negative which runs no pass and returns 0.
        int index = 0;
        realSubStr = "";
        for (int i = 0, c = which + 1; i < c; i++) {
            // The count str.Length-index keeps the search inside the string, and a start equal to
            // Length is allowed.
            index = str.IndexOf(subStr, index, str.Length - index);
            if (-1 == index) break;
            if (i < c - 1) {
                index += subStr.Length;
                if (repeat) {
                    while (index + subStr.Length <= str.Length) {
                        if (str.Substring(index, subStr.Length) != subStr) break;
                        index += subStr.Length;
                    }
                }
            } else {
                //获取某子字符串下标
                if (repeat) {
                    // realSubStr is filled only in repeat mode, on the last pass, with the run of
                    // consecutive copies starting at the match.
                    int r = index;
                    while (r + subStr.Length <= str.Length) {
                        if (str.Substring(r, subStr.Length) != subStr) break;
                        r += subStr.Length;
                        realSubStr += subStr;
                    }
                }
            }
        }
        return index;
    }

    Vector2 widthHeight;
    /// <summary>
    /// A fresh TextGenerator is populated with the Text's own settings, and four vertices per quad
    /// are read. The index adds one extra quad per newline before charIndex. For "ab\ncd" and
    /// charIndex 4, lineIndex is 1 and the index is 16, so vertices 16 to 19 are averaged into a
    /// quad centre. An index outside the vertices, or charIndex outside 1..Length, leaves pos at
    /// zero.
    /// </summary>
    public Vector3 GetPosAtText(Canvas canvas, Text text, int charIndex) {
        string restText = text.text;
        var textComp = ((Component)text).gameObject.GetComponent<RectTransform>();
        Vector3 pos = Vector3.zero;

        if (charIndex <= restText.Length && charIndex > 0) {
            TextGenerator textGen = new TextGenerator(restText.Length);
            Vector2 extents = textComp.rect.size;
            textGen.Populate(restText, text.GetGenerationSettings(extents));

            var lineIndex = restText.Substring(0, charIndex).Split('\n').Length - 1;

            int index = charIndex * 4 + lineIndex * 4 - 4; // rect矩形位置字符数
            if (index < textGen.vertexCount) {
                pos = (textGen.verts[index].position + textGen.verts[index + 1].position + textGen.verts[index + 2].position + textGen.verts[index + 3].position) / 4f;
            }
        }
        // The canvas scale factor is undone before TransformPoint maps the local point into world
        // space.
        pos /= (canvas.scaleFactor);

        pos = text.transform.TransformPoint(pos);

        return pos;
    }

    IEnumerator LerpMove(string content, int which, bool repeat) {
        text.text = content;

        var tmp = "";
        // The position is measured in textComp, a separate Text, while the moved object is text.
        text.rectTransform.position = GetPosAtText(canvas, textComp, content, which, repeat, out tmp);

        var endPos = canvas.transform.TransformPoint(Vector3.zero);

        yield return new WaitForSeconds(0.3f);

        // WaitUntil evaluates the lambda once per frame, so each frame moves the Text as a side
        // effect. A step of 0.2*deltaTime (about 0.0033 at 60 fps) closes the gap exponentially
        // until it is under 0.1.
        yield return new WaitUntil(() => {
            text.rectTransform.position = Vector3.Lerp(text.rectTransform.position, endPos, 0.2f * UnityEngine.Time.deltaTime);
            return Vector3.Distance(text.rectTransform.position, endPos) < 0.1f;
        });
    }

    /// <summary>
    /// MD5 yields 16 bytes, which become 32 lowercase hex characters.
    /// </summary>
    public static string CalMD5HashString(byte[] data) {
        var md5 = new MD5CryptoServiceProvider();
        var bytes = md5.ComputeHash(data);
        var sb = new StringBuilder();
        for (int i = 0, c = bytes.Length; i < c; i++) {
            // 将每个byte转换为两位十六进制，然后小写格式拼接到字符串上
            sb.Append(bytes[i].ToString("x2"));
        }
        return sb.ToString();
    }

    private void OnEnable() {
        Debug.LogError(Screen.currentResolution.width + " " + Screen.currentResolution.height);
        Debug.LogError(Screen.width + " " + Screen.height);
    }
}
