/*
 * Runs a fill-in-the-blank panel. InitView puts the "subject" text into a CKInputTextView, sizes
 * the scroll content after the frame, and wires the send button. The button's label serves as the
 * state: "提交" grades the blanks against "answer", and "确定" hides the panel. Grading marks each
 * blank and lists the expected answers. OnEnable puts the label and text back when the panel is
 * shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQAPanelGap : CKnowledgeQAPanelBase
{

    [SerializeField]
    private CKInputTextView textView;

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Button btnSend;

    [SerializeField]
    private Button btnClose;
    [SerializeField]
    private Image titleIcon;        // 小图片
    [SerializeField]
    private Text titleText;         // 标题
    [SerializeField]
    private Text answerView;
    /// <summary>
    /// Found at InitView. Its text doubles as the panel's submit/close state.
    /// </summary>
    private Text btnSendText;

    protected override void InitView()
    {
        base.InitView();

        btnSendText = btnSend.transform.GetComponentInChildren<Text>();
        btnSendText.text = "提交";

        textView.SetText((string)jsonData["subject"]);
        StartCoroutine(ShowTextViewSize());

        string title = (string)jsonData["title"];
        titleText.text = title;

        // The icon comes from the "path" key. It keeps its layout size, because SetNativeSize is
        // not called.
        string path = (string)jsonData["path"];
        if (!string.IsNullOrEmpty(path))
        {
            titleIcon.sprite = Resources.Load<Sprite>(path);
            titleIcon.gameObject.SetActive(true);
        }
        else
        {
            titleIcon.gameObject.SetActive(false);
        }

        this.btnClose.onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
        });

        // The same button grades the answer first and closes the panel afterwards, depending on
        // its current label.
        this.btnSend.onClick.AddListener(() =>
        {
            if (btnSendText.text == "提交")
            {
                SendAnswer();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        });
    }

    private IEnumerator ShowTextViewSize()
    {
        yield return new WaitForEndOfFrame();
        RectTransform viewRect = textView.TextView.GetComponent<RectTransform>();
        Vector2 size = scrollRect.content.sizeDelta;
        // The content height follows the text height plus 60, and the width is kept. For example,
        // text 400 tall gives content 460 tall.
        size.y = viewRect.sizeDelta.y + 60;
        scrollRect.content.sizeDelta = size;
    }

    /// <summary>
    /// 提交答案
    /// </summary>
    /// <returns></returns>
    private void SendAnswer()
    {
        List<GameObject> inputText = textView.GetInputTargets();
        // Full-width commas are turned into ASCII commas before splitting. For example, "水，火,土"
        // gives ["水","火","土"].
        string[] datas = ((string)jsonData["answer"]).Replace("，", ",").Split(',');

        // 就根据顺序生成
        if(inputText.Count != datas.Length)
        {
            // Blanks and answers are paired by position, so a count mismatch stops grading and
            // marks nothing.
            MonoSingleton<CommonTips>.GetInst().ShowTips("异常：填空数量和答案数量不相等", true);
            return;
        }
        string str = "答案：";
        for (int i = 0; i < inputText.Count; i++)
        {
            InputField field = inputText[i].GetComponent<InputField>();
            // The comparison is exact and ordinal, so case, spaces or full-width characters must
            // match. " 水" does not equal "水".
            if (field.text.Equals(datas[i]))
            {
                // Precondition: each input target has children named "correct" and "error".
                inputText[i].transform.Find("correct").gameObject.SetActive(true);
                field.textComponent.color = Color.green;
            }
            else
            {
                inputText[i].transform.Find("error").gameObject.SetActive(true);
                field.textComponent.color = Color.red;
            }
            // Every expected answer is listed, right or wrong, for example "答案：水  火  ".
            str += datas[i] + "  ";
        }
        answerView.text = str;
        // After grading, the next press of the button closes the panel.
        btnSendText.text = "确定";
    }

    protected override void OnEnable()
    {
        // The panel moves to the end of its siblings, so it draws above them.
        this.transform.SetAsLastSibling();
        // Both references are still null on an enable that comes before InitView, so that case is
        // skipped. On a later enable, the answer text, label and subject text are restored.
        if (jsonData != null && btnSendText != null)
        {
            answerView.text = "";
            btnSendText.text = "提交";
            textView.SetText((string)jsonData["subject"]);
        }
    }

    protected override void OnDisable()
    {
    }
}
