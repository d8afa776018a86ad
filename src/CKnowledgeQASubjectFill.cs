/*
 * Runs a fill-in-the-blank panel with an optional picture. InitView takes the first question entry
 * and puts its content into a CKInputTextView. When the view reports its blanks through onViewSet,
 * the blanks are wired and the text is marked ready. The picture loads over the network and marks
 * itself ready. QuestionOnSize waits for both flags before sizing the question scroll view. The
 * send button's label drives the state: "提交" grades the blanks and reports the result, and "重置"
 * clears them. The detail button shows the expected answers.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class CKnowledgeQASubjectFill :CKnowledgeQAPanelBase
{
    [SerializeField]
    private CKInputTextView textView;       // 填空区域  
    [SerializeField]
    private GameObject qustView;            // 题目区域
    [SerializeField]
    private Button btnSend;                 // 提交按钮
    [SerializeField]
    private Button btnView;                 // 查看详解按钮
    [SerializeField]
    private Button btnClose;                // 关闭按钮
    [SerializeField]
    private Image imageView;                // 配图显示区域
    [SerializeField]
    private GameObject answerView;          // 答案显示区域

    [SerializeField]
    private ScrollRect scrollRect;          // 滚动视图
    [SerializeField]
    private Text explainText;               // 解析
    [SerializeField]
    private ScrollRect questionScrollRect;     // 题目滚动视图


    private Text btnViewText;
    private Text btnSendText;
    /// <summary>
    /// Set by the onViewSet callback and by the image callback, and polled each frame by
    /// QuestionOnSize.
    /// </summary>
    private bool loadTextFinish_;
    private bool loadImgFinish_;

    protected override void InitView()
    {
        JsonData datas_ = null;
        // The question comes from the first entry of "data", or of "gapfillinglist" when "data" is
        // absent.
        if (!((IDictionary)jsonData).Contains("data"))
        {
            datas_ = jsonData["gapfillinglist"][0];
        }
        else
        {
            datas_ = jsonData["data"][0];
        }
        // base.InitView still sees the full response. After the next line, jsonData holds only the
        // chosen entry, so "answer" and "id" are read from it.
        base.InitView();
        jsonData = datas_;

        answerView.SetActive(false);
        loadTextFinish_ = false;
        loadImgFinish_ = false;

        btnSendText = btnSend.transform.GetComponentInChildren<Text>();
        btnViewText = btnView.transform.GetComponentInChildren<Text>();

        btnView.gameObject.SetActive(false);
        imageView.gameObject.SetActive(false);
        btnSendText.text = "提交";
        
        textView.SetText((string)datas_["content"]);
        // Runs once the text view has built its blanks. Any edit to a blank clears its marks and
        // restores the body text colour, so old grading disappears as soon as the user types.
        textView.onViewSet = () =>
        {
            // 注册输入框事件
            List<GameObject> inputText = textView.GetInputTargets();
            for (int i = 0; i < inputText.Count; i++)
            {
                InputField inputText_ = inputText[i].GetComponent<InputField>();
                //input输入文本
                inputText_.onValueChanged.AddListener((string s) =>
                {
                    var correct = inputText_.transform.Find("correct").gameObject;
                    var error = inputText_.transform.Find("error").gameObject;
                    inputText_.textComponent.color = textView.TextView.color;
                    correct.SetActive(false);
                    error.SetActive(false);
                });
            }

            if (textView.TextView != null)
            {
                // The layout is rebuilt first, so the copied size reflects the current text.
                LayoutRebuilder.ForceRebuildLayoutImmediate(textView.TextView.rectTransform);
                RectTransform selfRect = textView.TextView.rectTransform;
                Vector2 size = selfRect.sizeDelta;
                textView.GetComponent<RectTransform>().sizeDelta = size;
   
            }
            loadTextFinish_ = true;
        };

        // 处理图文匹配
        string imgpath = (string)datas_.TryParse("img");
        if (!string.IsNullOrEmpty(imgpath))
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(imgpath, (isSuccees, msg, sprite) =>
            {
                // Success is judged by a non-null sprite. On a null sprite the image stays hidden
                // and the ready flag stays false.
                if (sprite != null)
                {
                    imageView.sprite = sprite;
                    var str = (string)datas_.TryParse("size");
                    if (!string.IsNullOrEmpty(str) )
                    {
                        // Only an ASCII comma is split here. For example, "300,200" gives 300×200,
                        // and any other number of parts uses the sprite's native size.
                        string[] size = str.Split(',');
                        if (size.Length == 2)
                        {
                            imageView.rectTransform.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
                        }
                        else
                        {
                            imageView.SetNativeSize();
                        }
                    }
                    else
                    {
                        imageView.SetNativeSize();
                    }
                    imageView.gameObject.SetActive(true);
                    loadImgFinish_ = true;
                }
            });
        }
        else
        {
            loadImgFinish_ = true;
        }
        // 注册关闭按钮事件
        this.btnClose.onClick.AddListener(() =>
        {
            answerView.SetActive(false);
        });

        // 注册功能按钮（提交 & 确定）
        btnSend.onClick.AddListener(() =>
        {
            // The answer view is hidden on every press, before grading or resetting.
            answerView.SetActive(false);
            if (btnSendText.text == "提交")
            {
                CheckAnswer();
            }
            else
            {
                ResetView();
            }
        });

        // 查看详解
        btnView.onClick.AddListener(() =>
        {
            ShowAnswerPanel();
        });
        // Cancels a wait left over from an earlier InitView before starting a new one.
        StopAllCoroutines();
        StartCoroutine(QuestionOnSize());
    }

    /// <summary>
    /// 文字多时滚动
    /// </summary>
    private IEnumerator TextViewOnSize()
    {
        // 原因：这行代码放在ui布局之前执行的，这里需要等一帧
        yield return new WaitForEndOfFrame();

        RectTransform viewRect = textView.TextView.GetComponent<RectTransform>();
        Vector2 size = scrollRect.content.sizeDelta;
        size.y = viewRect.sizeDelta.y + 60;

        RectTransform rect = textView.GetComponent<RectTransform>();
        rect.sizeDelta = size;
        rect.anchoredPosition = new Vector2(0, size.y / 2);
    }

    /// <summary>
    /// 图片偏移
    /// </summary>
    /// <returns></returns>
    private IEnumerator ImageViewOnResize()
    {
        yield return new WaitForEndOfFrame();
        RectTransform rect = textView.GetComponent<RectTransform>();
        float offsetY = rect.anchoredPosition.y - rect.sizeDelta.y;

        rect = imageView.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0, offsetY);
    }

    private IEnumerator QuestionOnSize()
    {
        while (!(loadTextFinish_ && loadImgFinish_))
        {
            yield return null;
        }
        if (this.questionScrollRect != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(qustView.GetComponent<RectTransform>());
            Vector2 size = qustView.GetComponent<RectTransform>().sizeDelta;
            // The content's height is taken from the question view, and its width part is 0. For
            // example, a view 900 tall gives content (0,900), and the scroll position goes back to
            // zero.
            this.questionScrollRect.content.sizeDelta = new Vector2(0, size.y);
            this.questionScrollRect.content.anchoredPosition = Vector2.zero;
            LayoutRebuilder.ForceRebuildLayoutImmediate(questionScrollRect.content);
        }
    }

    /// <summary>
    /// 检查答案
    /// </summary>
    /// <returns></returns>
    private void CheckAnswer()
    {
        List<GameObject> inputText = textView.GetInputTargets();
        // Parsed the same way as the gap panel: full-width commas are normalized, and blanks are
        // matched to answers by position.
        string[] datas = ((string)jsonData["answer"]).Replace("，", ",").Split(',');

        // 就根据顺序生成
        if (inputText.Count != datas.Length)
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips("异常：填空数量和答案数量不相等", true);
            return;
        }

        // isQuestionRight fails on any mismatch. emptyQuestion stays true only while every wrong
        // blank is empty.
        bool isQuestionRight = true;
        bool emptyQuestion = true;
        for (int i = 0; i < inputText.Count; i++)
        {
            InputField field = inputText[i].GetComponent<InputField>();
            var correct = inputText[i].transform.Find("correct").gameObject;
            var error = inputText[i].transform.Find("error").gameObject;
            // Both marks are cleared first, so a regrade never shows both.
            correct.SetActive(false);
            error.SetActive(false);
            if (field.text.Equals(datas[i]))
            {
                correct.SetActive(true);
                field.textComponent.color = Color.green;
            }
            else
            {
                if (!string.IsNullOrEmpty(field.text))
                {
                    emptyQuestion = false;
                }
                error.SetActive(true);
                field.textComponent.color = Color.red;
                isQuestionRight = false;
            }
        }
        // The result is reported on every submit, right or wrong.
        Singleton<PostMgr>.GetInst().AnswerSubjects((string)jsonData["id"], isQuestionRight, null);
        if (isQuestionRight)
        {
            btnView.gameObject.SetActive(false);
            btnSendText.text = "重置";
        }
        else
        {
            // The explanation button appears only if some wrong blank had text. Blanks "" and ""
            // give no button, while "x" and "" give one. The label stays "提交", so the user can
            // retry.
            if (!emptyQuestion)
            {
                btnView.gameObject.SetActive(true);
            }
            btnSendText.text = "提交";
        }
    }

    /// <summary>
    /// 显示答案区域
    /// </summary>
    private void ShowAnswerPanel()
    {
        // Showing the answer again while it is visible does nothing.
        if (answerView.activeSelf)
        {
            return;
        }
        answerView.SetActive(true);
        if (explainText != null)
        {
            // The explanation area shows the expected answer string.
            explainText.text = (string)jsonData["answer"];
        }
        if (scrollRect != null)
        {
            scrollRect.content.anchoredPosition = Vector2.zero;
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
        }
    }

    /// <summary>
    /// 重置状态
    /// </summary>
    /// <returns></returns>
    private void ResetView()
    {
        btnSendText.text = "提交";
        answerView.SetActive(false);
        btnView.gameObject.SetActive(false);
        List<GameObject> inputText = textView.GetInputTargets();
        for (int i = 0; i < inputText.Count; i++)
        {
            InputField inputText_ = inputText[i].GetComponent<InputField>();
            inputText[i].transform.Find("correct").gameObject.SetActive(false);
            inputText[i].transform.Find("error").gameObject.SetActive(false);
            // Setting the text also fires the blank's value-changed listener, which clears the
            // same marks.
            inputText_.text = "";
            inputText_.textComponent.color = textView.TextView.color;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Skips the first enable before InitView, when btnSendText is still null. Later enables
        // clear the previous attempt.
        if (jsonData != null && btnSendText != null)
        {
            ResetView();
        }
    }
}
