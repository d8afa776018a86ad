/*
 * Tests lesson 101's QA pages by paging through them with the lesson window's buttons and
 * answering through World.Input. It checks both the scene and the answers the server records in
 * its "qa" state. OpenLesson logs in, opens the lesson and waits for the server to record a
 * reading. It then clears Answers so each test counts only its own submissions. GoTo clicks
 * NextPanel once for each page up to the one named, following the order in Pages. Two tests edit
 * World.Server.Data before opening the lesson and restore it in finally, so later tests see the
 * original data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The QA pages of lesson 101 (its panel_list in data.lessons.json, its questions in data.qa.json),
/// paged with the lesson window's 上一步 / 下一步.
/// </summary>
public class QaTests
{
    /// <summary>
    /// Ui is where the QA pages are made; Window holds the lesson window's paging buttons.
    /// </summary>
    const string Ui = "GameManager/CKnowledgeManager/CKUIManager/UIParent";
    const string Window = "GameManager/UIRoot/Bot/KnowleageWindow";
    const string PrevPanel = Window + "/Bottom/PrevPanel";
    const string NextPanel = Window + "/Bottom/NextPanel";
    /// <summary>
    /// The phone used for login; each recorded answer is matched against it.
    /// </summary>
    const string Phone = "13800000001";

    /// <summary>
    /// The pages after the lesson itself (page 0), in the lesson's order.
    /// </summary>
    static readonly string[] Pages =
    {
        "PictureListA_71", "PictureListB_72", "DescribePanel_73", "FillAnPanel_74", "CarToon_75", "ExplainPanel_76",
        "SelectText_1001", "SelectImage_1002", "Fill_1003", "Connect_1004",
    };

    /// <summary>
    /// This is the server's live list, so clearing it changes what the server holds; entries are
    /// phone, question id and correctness, in arrival order.
    /// </summary>
    static List<(string Phone, string Id, bool IsCorrect)> Answers => World.Server.GetState<QaState>("qa").Answers;

    /// <summary>The n-th answer the server was told of, once it has arrived.</summary>
    static (string Phone, string Id, bool IsCorrect) Answer(int n)
    {
        // Answers reach the server asynchronously, so this waits until there are at least n, then
        // indexes from 1: Answer(1) is the first.
        Assert.True(World.Until(() => Answers.Count >= n));
        return Answers[n - 1];
    }

    /// <summary>Logs in, opens lesson 101 as a search result does and waits for it.</summary>
    static void OpenLesson()
    {
        World.BootToHome(Phone);
        LessonState lesson = World.Server.GetState<LessonState>("lesson");
        // The count taken before opening lets the wait below confirm this opening's reading
        // report, not an earlier one.
        int reading = lesson.Reading.Count;
        World.OpenKnowledgePoint(101);
        Assert.True(World.Until(() => World.Loaded() && lesson.Reading.Count > reading));
        World.Wait(0.2f);
        // Cleared after the short wait so answers left by earlier tests don't count.
        Answers.Clear();
    }

    /// <summary>Pages on with 下一步 to the page named, and returns its path.</summary>
    static string GoTo(string page)
    {
        // Runs IndexOf + 1 times because page 0 is the lesson itself: DescribePanel_73 is at index
        // 2 and takes three clicks. A name not in Pages gives -1 and no clicks, and the Shown
        // check then fails.
        for (int i = 0; i <= Array.IndexOf(Pages, page); i++)
        {
            World.Input("click " + NextPanel);
        }
        World.Wait(0.2f);
        Assert.True(World.Shown(Ui + "/" + page));
        return Ui + "/" + page;
    }

    [Fact]
    public void TheLessonWindowPagesThroughTheQaPagesAndTheLastStartsOver()
    {
        OpenLesson();
        // Page 0 offers only the next button.
        Assert.True(World.Shown(NextPanel) && !World.Shown(PrevPanel));
        Assert.Equal("下一步", World.Text(NextPanel + "/Text"));

        World.Input("click " + NextPanel);
        Assert.True(World.Shown(Ui + "/" + Pages[0]) && World.Shown(PrevPanel));
        // On QA pages the voice menu is hidden and voice is off.
        Assert.False(World.Shown(Window + "/LeftMenus/Voice"));
        Assert.False(CUserInfoManager.instance.IsOpenVoice);
        GameObject fill = null;
        for (int i = 1; i < Pages.Length; i++)
        {
            World.Input("click " + NextPanel);
            Assert.True(World.Shown(Ui + "/" + Pages[i]) && !World.Shown(Ui + "/" + Pages[i - 1]));
            // Keeps the first non-null lookup of the fill page, so going back can be checked to
            // reuse that same object.
            fill = fill ?? World.Find(Ui + "/Fill_1003");
        }
        // On the last page the next button's label changes to the start-over text.
        Assert.Equal("<size=20>重新\n开始</size>", World.Text(NextPanel + "/Text"));

        World.Input("click " + PrevPanel);
        Assert.True(World.Find(Ui + "/Fill_1003") == fill && !World.Shown(Ui + "/Connect_1004"));
        Assert.Equal("下一步", World.Text(NextPanel + "/Text"));

        // The first click returns to the last page; the second starts over at page 0, hiding every
        // QA page and bringing back voice.
        World.Input("click " + NextPanel);
        World.Input("click " + NextPanel);
        Assert.DoesNotContain(Pages, p => World.Shown(Ui + "/" + p));
        Assert.True(!World.Shown(PrevPanel) && World.Shown(Window + "/LeftMenus/Voice"));
        Assert.Equal("下一步", World.Text(NextPanel + "/Text"));
        Assert.True(CUserInfoManager.instance.IsOpenVoice);
        Assert.Equal(Vector3.one, World.Find(Ui + "/10").transform.localScale);

        World.Input("click " + Window + "/Top/Quit");
        World.Wait(0.1f);
        // Quitting destroys every page made under the UI parent.
        Assert.Equal(0, CKnowledgeManager.instance.m_KUIManager.m_UIParent.transform.childCount);
    }

    [Fact]
    public void APageWhoseQuestionTheServerLacksStaysEmpty()
    {
        // The connect question is removed from the server's data, and the saved copy is put back
        // in finally.
        JsonNode connect = World.Server.Data["subjects"]["1004"];
        World.Server.Data["subjects"].AsObject().Remove("1004");
        try
        {
            OpenLesson();
            for (int i = 0; i < Pages.Length; i++)
            {
                World.Input("click " + NextPanel);
            }
            Assert.False(World.Shown(Ui + "/Connect_1004") || World.Shown(Ui + "/Fill_1003"));
            Assert.True(World.Shown(Window + "/LeftMenus/Voice") && World.Shown(PrevPanel));
            // The log names the page that could not be built, with its id, type and remark.
            Assert.Contains("没有构建出面板对象：id=1004,type=10000,remark=连线题", World.Log.ToString());
        }
        finally
        {
            World.Server.Data["subjects"]["1004"] = connect;
        }
    }

    [Fact]
    public void AQuestionWrittenInTheLessonIsUsedWithoutAskingTheServer()
    {
        // Cast to JsonObject so the added list can be removed again in finally.
        var lesson = (JsonObject)World.Server.Data["lessons"]["101"]["U3DJson"]["Base"];
        JsonNode pages = lesson["panel_list"];
        // The lesson now has only page 0 and one question page with id 2001, which the server's
        // subjects lack.
        lesson["panel_list"] = JsonNode.Parse("[{\"id\":\"0\",\"type\":\"0\",\"remark\":\"\"},{\"id\":\"2001\",\"type\":\"10000\",\"remark\":\"\"}]");
        // DeepClone is needed because a JsonNode that already has a parent cannot be added to
        // another array; it also keeps the id change away from question 1001.
        JsonNode question = World.Server.Data["subjects"]["1001"][0].DeepClone();
        question["id"] = "2001";
        lesson["selectsubjectlist"] = new JsonArray(question);
        try
        {
            OpenLesson();
            World.Input("click " + NextPanel);
            string page = Ui + "/SelectText_2001";
            World.Input("click " + page + "/Options/Option2");
            World.Input("click " + page + "/Send");
            // Option2 is the right choice, and the answer is reported under the lesson's own id
            // 2001.
            Assert.Equal((Phone, "2001", true), Answer(1));
        }
        finally
        {
            lesson["panel_list"] = pages;
            lesson.Remove("selectsubjectlist");
        }
    }

    [Fact]
    public void APictureListShowsItsPicturesAndOneFullScreen()
    {
        OpenLesson();
        string page = GoTo("PictureListA_71");
        string item = page + "/Scroll/Viewport/Content/Item";
        // The list has one item per picture, with these captions in order.
        Assert.Equal(new[] { "鼎", "爵" }, World.Find(page + "/Scroll/Viewport/Content").GetComponentsInChildren<Text>().Select(t => t.text));
        Image icon = World.Find(item).transform.Find("IconParent/Icon").GetComponent<Image>();
        // The icon is downloaded, so it becomes active only once loaded; the width check shows the
        // served picture was used.
        Assert.True(World.Until(() => icon.gameObject.activeSelf));
        Assert.Equal(64, icon.sprite.texture.width);

        // Full screen moves the icon under the page's FullScreen object and hides the lesson
        // window; clicking FullScreen moves it back.
        World.Input("click " + item + "/IconParent");
        Assert.False(World.Shown(Window));
        Assert.Equal(World.Find(page + "/FullScreen").transform, icon.transform.parent);
        World.Input("click " + page + "/FullScreen");
        Assert.True(World.Shown(Window) && !World.Shown(page + "/FullScreen"));
        Assert.Equal(World.Find(item + "/IconParent").transform, icon.transform.parent);

        World.Input("click " + NextPanel);
        Assert.Equal("立在鼎口两侧，用来穿杠抬鼎。", World.Text(Ui + "/PictureListB_72/Scroll/Viewport/Content/Item/Desc"));
    }

    [Fact]
    public void TheDescribePageShowsATextOrItsDownloadedPicture()
    {
        OpenLesson();
        string page = GoTo("DescribePanel_73");
        Transform content = World.Find(page + "/Scroll/Viewport/Content").transform;
        CKnowledgeQAPanelBItem[] items = content.GetComponentsInChildren<CKnowledgeQAPanelBItem>();
        // An item with text shows only its text; an item with a picture hides its text and shows
        // the picture once downloaded.
        Assert.Equal("先用泥做出模和范，\n再把熔化的铜液浇进去。", items[0].transform.Find("Text").GetComponent<Text>().text);
        Assert.False(items[0].transform.Find("Image").gameObject.activeSelf);
        Assert.Equal("纹饰", items[1].transform.Find("Head/Text").GetComponent<Text>().text);
        Image picture = items[1].transform.Find("Image").GetComponent<Image>();
        Assert.True(World.Until(() => picture.gameObject.activeSelf));
        Assert.Equal(80, picture.sprite.texture.width);
        Assert.False(items[1].transform.Find("Text").gameObject.activeSelf);
    }

    [Fact]
    public void TheFillInPageMarksEachBlankAndShowsTheAnswers()
    {
        OpenLesson();
        string page = GoTo("FillAnPanel_74");
        string question = page + "/Scroll/Viewport/Content/Question";
        // The first blank gets the expected answer and the second a wrong one.
        World.Input("type " + question + "/rItem_0 四");
        World.Input("type " + question + "/rItem_1 足");
        World.Input("click " + page + "/Send");
        Assert.True(World.Shown(question + "/rItem_0/correct") && !World.Shown(question + "/rItem_0/error"));
        Assert.True(World.Shown(question + "/rItem_1/error"));
        // This page marks the blanks and shows the answers, but reports nothing to the server.
        Assert.Equal("答案：四  耳  ", World.Text(page + "/Answer"));
        Assert.Equal("确定", World.Text(page + "/Send/Text"));
        World.Wait(0.3f);
        Assert.Empty(Answers);

        // The second Send closes the page.
        World.Input("click " + page + "/Send");
        Assert.False(World.Shown(page));
    }

    [Fact]
    public void TheCartoonPageShowsItsCaption()
    {
        OpenLesson();
        string page = GoTo("CarToon_75");
        Assert.Equal("小明：这只鼎为什么这么重？\n老师：因为它是用青铜铸成的呀。", World.Text(page + "/Bubble/Text"));
        // The bubble's height is checked as well as the caption.
        Assert.Equal(110, ((RectTransform)World.Find(page + "/Bubble").transform).sizeDelta.y);
    }

    [Fact]
    public void TheExplainPageShowsItsTextAndCloses()
    {
        OpenLesson();
        string page = GoTo("ExplainPanel_76");
        Assert.Equal("“司母戊”是什么意思", World.Text(page + "/Title/Text"));
        Assert.Equal("鼎腹内壁铸有“司母戊”三个字，意思是祭祀母亲“戊”。", World.Text(page + "/Scroll/Viewport/Content/Text"));
        // The title icon stays hidden; closing the page turns voice back on.
        Assert.False(World.Shown(page + "/Title/Icon"));
        World.Input("click " + page + "/Close");
        Assert.False(World.Shown(page));
        Assert.True(CUserInfoManager.instance.IsOpenVoice);
    }

    [Fact]
    public void ASelectQuestionIsRightOnlyWithItsAnswerAndEachSubmitIsReported()
    {
        OpenLesson();
        string page = GoTo("SelectText_1001");
        Image Mark(int option) => World.Find(page + "/Options/Option" + option + "/Selected").GetComponent<Image>();

        // Send with no option chosen reports nothing.
        World.Input("click " + page + "/Send");
        Assert.Empty(Answers);

        World.Input("click " + page + "/Options/Option1");
        World.Input("click " + page + "/Options/Option3");
        // Only one option stays marked: choosing the third unmarks the first.
        Assert.True(!Mark(1).enabled && Mark(3).enabled);
        World.Input("click " + page + "/Send");
        // After a wrong answer the button stays on submit, so the question can be tried again.
        Assert.Equal("提交", World.Text(page + "/Send/Text"));
        Assert.Equal((Phone, "1001", false), Answer(1));

        World.Input("click " + page + "/Options/Option2");
        World.Input("click " + page + "/Send");
        // After a right answer the button turns to reset, and the options no longer take clicks.
        Assert.Equal("重置", World.Text(page + "/Send/Text"));
        Assert.Equal((Phone, "1001", true), Answer(2));
        World.Input("click " + page + "/Options/Option1");
        Assert.False(Mark(1).enabled);

        // Reset clears the marks and lets options be chosen again, without a new report.
        World.Input("click " + page + "/Send");
        Assert.Equal("提交", World.Text(page + "/Send/Text"));
        Assert.True(!Mark(2).enabled && !Mark(3).enabled);
        World.Input("click " + page + "/Options/Option1");
        Assert.True(Mark(1).enabled);
        Assert.Equal(2, Answers.Count);
    }

    [Fact]
    public void AnImageSelectQuestionExplainsTheChosenOption()
    {
        OpenLesson();
        string page = GoTo("SelectImage_1002");
        string option2 = page + "/Options/Option2";
        Image picture = World.Find(option2).GetComponent<Image>();
        // Option pictures are downloaded, so the sprite appears only after loading.
        Assert.True(World.Until(() => picture.sprite != null));
        Assert.Equal(30, picture.sprite.texture.width);

        World.Input("click " + option2);
        World.Input("click " + page + "/Send");
        Assert.Equal("回答错误！", World.Text(option2 + "/Explain/Result"));
        Assert.Equal("这是鼎足，它把鼎稳稳地立住。", World.Text(option2 + "/Explain/Scroll/Viewport/Content/Text"));
        Assert.True(World.Find(option2 + "/Explain/Error").GetComponent<Image>().enabled);

        // Choosing another option hides the earlier option's explanation.
        World.Input("click " + page + "/Options/Option1");
        Assert.False(World.Shown(option2 + "/Explain"));
        World.Input("click " + page + "/Send");
        Assert.Equal("恭喜你回答正确！", World.Text(page + "/Options/Option1/Explain/Result"));
        Assert.Equal("鼎耳立在鼎口两侧，用来穿杠抬鼎。", World.Text(page + "/Options/Option1/Explain/Scroll/Viewport/Content/Text"));
        Assert.Equal((Phone, "1002", true), Answer(2));
        // The first submission, the wrong option, was reported as incorrect.
        Assert.False(Answers[0].IsCorrect);
    }

    [Fact]
    public void AFillInQuestionIsRightOnlyWhenEveryBlankMatches()
    {
        OpenLesson();
        string page = GoTo("Fill_1003");
        string text = page + "/QuestionScroll/Viewport/Content/Question/Text";

        // Sending with empty blanks marks both wrong, reports a wrong answer and does not offer
        // the answer view.
        World.Input("click " + page + "/Send");
        Assert.True(World.Shown(text + "/rItem_0/error") && World.Shown(text + "/rItem_1/error"));
        Assert.False(World.Shown(page + "/View"));
        Assert.Equal((Phone, "1003", false), Answer(1));

        World.Input("type " + text + "/rItem_0 商");
        // Typing into a blank clears its error mark.
        Assert.False(World.Shown(text + "/rItem_0/error"));
        World.Input("type " + text + "/rItem_1 三");
        World.Input("click " + page + "/Send");
        // With one blank right and one wrong, each blank gets its own mark and the View button
        // shows the full answer.
        Assert.True(World.Shown(text + "/rItem_0/correct") && World.Shown(text + "/rItem_1/error"));
        Assert.Equal("提交", World.Text(page + "/Send/Text"));
        World.Input("click " + page + "/View");
        Assert.Equal("商，四", World.Text(page + "/Answer/Scroll/Viewport/Content/Text"));
        Assert.Equal((Phone, "1003", false), Answer(2));

        // Once every blank matches, the answer view is withdrawn and the button turns to reset.
        World.Input("type " + text + "/rItem_1 四");
        World.Input("click " + page + "/Send");
        Assert.True(World.Shown(text + "/rItem_0/correct") && World.Shown(text + "/rItem_1/correct"));
        Assert.False(World.Shown(page + "/View") || World.Shown(page + "/Answer"));
        Assert.Equal("重置", World.Text(page + "/Send/Text"));
        Assert.Equal((Phone, "1003", true), Answer(3));

        // Reset empties the blanks and turns the button back to submit.
        World.Input("click " + page + "/Send");
        Assert.Equal("", World.Find(text + "/rItem_0").GetComponent<InputField>().text);
        Assert.Equal("提交", World.Text(page + "/Send/Text"));
    }

    [Fact]
    public void AConnectQuestionIsRightOnlyWhenEverySlotHoldsItsChip()
    {
        OpenLesson();
        string page = GoTo("Connect_1004");
        Assert.Equal("把器物的名字拖到它的用途上。", World.Text(page + "/Question"));

        World.Input("drag " + page + "/Drop1 " + page + "/Slot2/Box");
        // Submit stays hidden until every slot holds a chip.
        Assert.False(World.Shown(page + "/Submit"));
        World.Input("drag " + page + "/Drop2 " + page + "/Slot1/Box");
        World.Input("click " + page + "/Submit");
        // Both chips are in the wrong slots; each slot shows a false mark and the name of the chip
        // it should hold.
        Assert.True(World.Shown(page + "/Slot1/Answer/False") && World.Shown(page + "/Slot2/Answer/False"));
        Assert.Equal("鼎", World.Text(page + "/Slot1/Answer/Text"));
        Assert.Equal((Phone, "1004", false), Answer(1));

        // Submitting after a wrong answer returns the chips and hides the results and the Submit
        // button.
        World.Input("click " + page + "/Submit");
        Assert.True(World.Shown(page + "/Drop1") && World.Shown(page + "/Drop2"));
        Assert.False(World.Shown(page + "/Slot1/Answer") || World.Shown(page + "/Submit"));

        // With each chip in its own slot, both slots show true and the button turns to reset.
        World.Input("drag " + page + "/Drop1 " + page + "/Slot1/Box");
        World.Input("drag " + page + "/Drop2 " + page + "/Slot2/Box");
        World.Input("click " + page + "/Submit");
        Assert.True(World.Shown(page + "/Slot1/Answer/True") && World.Shown(page + "/Slot2/Answer/True"));
        Assert.Equal((Phone, "1004", true), Answer(2));
        Assert.Equal("重置", World.Text(page + "/Submit/Text"));
    }
}
