using System;
using System.Linq;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The chemistry lesson (kid 501 in data.lessons.chemistry.json): its load, the seven steps of the
/// special chemistry manager its experiment bundle holds, the two drag experiments, the QA drag
/// answers, the discussion, the summary and the step buttons.
/// </summary>
public class ChemistryTests
{
    const string Window = "GameManager/UIRoot/Bot/KnowleageWindow";
    const string Home = "GameManager/UIRoot/Bot/HomePanel";
    const string Lab = "GameManager/CKnowledgeManager/Models/60/Laboratory";
    const string Chem = "GameManager/CKnowledgeManager/Models/61/SpecialChemistryManager";
    const string Ui = Chem + "/Canvas";
    const string Exp1 = Chem + "/Experiment1";
    const string Exp2 = Chem + "/Experiment2";

    /// <summary>Long enough for a step's animation (a one-second clip here) to end.</summary>
    const float AnimTime = 1.1f;

    static GameObject Sun => World.Find(Lab + "/Bench").transform.parent.Find("Sun").gameObject;

    /// <summary>
    /// Boots to the home page as a guest, sets the user's voice setting and opens the chemistry
    /// lesson as a search result does, up to its guide step.
    /// </summary>
    static void Open(bool voice = true)
    {
        World.BootToHome();
        CUserInfoManager.instance.IsOpenVoice = voice;
        World.OpenKnowledgePoint(501);
        Assert.True(World.Until(() => World.Loaded() && World.Shown(Ui + "/Cartoon")));
    }

    /// <summary>Clicks the manager's Next button the given number of times.</summary>
    static void Next(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            World.Input("click " + Ui + "/Next");
        }
    }

    /// <summary>Opens experiment 1 or 2 and lets its start animation end.</summary>
    static void OpenExperiment(int n)
    {
        Open();
        Next(1 + n);
        World.Wait(AnimTime);
    }

    /// <summary>Runs one input line on an experiment's apparatus and lets the step's animation end.</summary>
    static void Step(string exp, string line)
    {
        World.Input(line.Replace("{m}", exp + "/Models/"));
        World.Wait(AnimTime);
    }

    static Animation Anim(string exp) => World.Find(exp).GetComponent<Animation>();

    [Fact]
    public void TheLessonTurnsTheVoiceOnAndItsExperimentBuildsTheGuideAndIntroductionFromTheLesson()
    {
        Open(voice: false);

        Assert.True(World.Find(Window + "/LeftMenus/Voice").GetComponent<Toggle>().isOn);
        // The experiment asked for the lesson a second time to build its steps.
        Assert.Equal(2, World.Server.GetState<LessonState>("lesson").LessonRequests.Count(id => id == 501));
        Assert.Contains("CaCO₃ + 2HCl", LessonObjects.TextOf(11));
        Assert.True(World.Shown("GameManager/CKnowledgeManager/CKUIManager/UIParent/11/blackboard/Big"));
        Assert.True(World.Shown("GameManager/CKnowledgeManager/CKUIManager/UIParent/12/ExperimentResult/Small"));
        Assert.False(World.Shown("GameManager/CKnowledgeManager/CKUIManager/UIParent/12/ExperimentResult/Big"));
        Assert.False(Sun.activeSelf);

        Assert.Contains("怎样制取二氧化碳", World.Text(Ui + "/Cartoon/Panel/Bubble/Text"));
        Assert.Equal("学一学", World.Text(Ui + "/Next/Text"));
        Assert.False(World.Shown(Ui + "/Pre"));
        // The guide page pauses the voice while it is up and gives it back when left.
        Assert.False(CUserInfoManager.instance.IsOpenVoice);
        Next();
        Assert.True(CUserInfoManager.instance.IsOpenVoice);

        Assert.False(World.Shown(Ui + "/Cartoon"));
        Assert.Equal("实验步骤", World.Text(Ui + "/Introduce/Buttons/Button2/Text"));
        Assert.Equal("大理石（或石灰石）与稀盐酸反应\nCaCO₃ + 2HCl = CaCl₂ + H₂O + CO₂↑", World.Text(Ui + "/Introduce/Boards/Board0/Text"));
        World.Input("click " + Ui + "/Introduce/Buttons/Button2");
        Assert.False(World.Shown(Ui + "/Introduce/Boards/Board0"));
        Assert.StartsWith("连接装置，检查气密性\n", World.Text(Ui + "/Introduce/Boards/Board2/Text"));
    }

    [Fact]
    public void TheExperimentsTakeTheApparatusOnlyInTheOrderOfTheirStages()
    {
        OpenExperiment(1);
        string tip = Exp1 + "/UI/Tip/Text";
        Transform vessel = World.Find(Exp1 + "/Models/Vessel").transform;
        Assert.True(World.Shown(Exp1 + "/UI/StartTip"));
        Assert.Equal("把玻璃缸拖到实验台右侧", World.Text(tip));

        // The flask's stage has not come: it does not move.
        Step(Exp1, "drag {m}Vessel {m}IronStand");
        Assert.Equal(new Vector3(300, 450, 0), vessel.position);
        // The trough dropped on the wrong place goes back.
        Step(Exp1, "drag {m}Trough {m}IronStand");
        Assert.Equal(new Vector3(300, 200, 0), World.Find(Exp1 + "/Models/Trough").transform.position);
        Assert.Equal("把玻璃缸拖到实验台右侧", World.Text(tip));

        World.Input("drag " + Exp1 + "/Models/Trough " + Exp1 + "/Models/TroughSpot");
        Assert.True(Anim(Exp1).IsPlaying("TroughPlace"));
        Assert.False(World.Shown(Exp1 + "/Models/Trough"));
        World.Wait(AnimTime);
        Assert.Equal("把锥形瓶固定在铁架台上", World.Text(tip));
        Assert.False(World.Shown(Exp1 + "/UI/StartTip"));
        Step(Exp1, "drag {m}Vessel {m}IronStand");
        // The short tube is fitted into the stopper, which brings out the rubber tube.
        Step(Exp1, "drag {m}ShortTube {m}Stopper");
        Assert.Equal(new Vector3(1615, 715, 0), World.Find(Exp1 + "/Models/ShortTube").transform.position);
        Assert.Equal("把橡胶管接到短玻璃导管上", World.Text(tip));
        Step(Exp1, "drag {m}RubberTube {m}ShortTube");
        Assert.False(World.Shown(Exp1 + "/Models/ShortTube"));
        Step(Exp1, "drag {m}Funnel {m}Stopper");
        Assert.False(World.Shown(Exp1 + "/Models/Stopper"));
        Step(Exp1, "drag {m}Assembly {m}VesselMouth");
        Step(Exp1, "drag {m}Clip {m}ClipSpot");
        Assert.True(World.Shown(Exp1 + "/UI/FinishTip"));

        Next();
        World.Wait(AnimTime);
        tip = Exp2 + "/UI/Tip/Text";
        Step(Exp2, "click {m}MarbleBottle/Cap");
        Assert.Equal("用镊子从瓶口夹取大理石，放入锥形瓶", World.Text(tip));
        // After the forceps' animation the arrow points at where the stopper goes back.
        Step(Exp2, "drag {m}Forceps {m}MarbleBottle/Mouth");
        Image arrow = World.Find(Exp2 + "/UI/Arrows/Arrow0").GetComponent<Image>();
        Assert.True(arrow.enabled && World.Shown(Exp2 + "/UI/Arrows"));
        Assert.True(Vector2.Distance(new Vector2(1550, 150), arrow.rectTransform.anchoredPosition) < 0.01f);
        Step(Exp2, "click {m}MarbleBottle/CapBack");
        Assert.False(World.Shown(Exp2 + "/UI/Arrows"));
        Step(Exp2, "click {m}HclHat/Hat");
        Step(Exp2, "drag {m}HclBottle {m}FunnelTop");
        Assert.True(World.Find(Exp2 + "/UI/Arrows/Arrow1").GetComponent<Image>().enabled);
        Step(Exp2, "click {m}HclHat/OnTable");
        Step(Exp2, "drag {m}LongTube {m}BottleBottom");
        Step(Exp2, "drag {m}GlassPlate {m}GasBottle");
        Step(Exp2, "drag {m}Beaker {m}BeakerSpot");
        Assert.Equal("澄清石灰水变浑浊", World.Text(Exp2 + "/UI/Label/Text"));
        Step(Exp2, "click {m}MatchBox/Box");
        Step(Exp2, "click {m}AlcoholLamp/LampCap");
        Assert.Equal("在酒精灯上点燃木条，再放到集气瓶口", World.Text(tip));
        // The splint's label comes three seconds after it is lit.
        Step(Exp2, "drag {m}Wood {m}AlcoholLamp/Flame");
        Assert.False(World.Shown(Exp2 + "/UI/Label"));
        World.Wait(2);
        Assert.Equal("燃着的木条熄灭，说明二氧化碳已收集满", World.Text(Exp2 + "/UI/Label/Text"));
        Step(Exp2, "click {m}AlcoholLamp/CapBack");
        Assert.True(World.Shown(Exp2 + "/UI/FinishTip"));
        Assert.False(World.Shown(Exp2 + "/UI/Tip"));
    }

    [Fact]
    public void AClickItemWaitsForItsCloseStateAndReenteringAnExperimentResetsIt()
    {
        OpenExperiment(2);
        CKChemistryBaseItem bottle = World.Find(Exp2 + "/Models/MarbleBottle").GetComponent<CKChemistryBaseItem>();
        Step(Exp2, "click {m}MarbleBottle/Cap");
        // Opened: neither the stopper again nor its place takes a click until the forceps are done.
        World.Input("click " + Exp2 + "/Models/MarbleBottle/CapBack");
        Assert.False(Anim(Exp2).isPlaying);
        Assert.False(bottle.CanHandler);
        Step(Exp2, "drag {m}Forceps {m}MarbleBottle/Mouth");
        Assert.True(bottle.CanHandler);
        Assert.False(World.Shown(Exp2 + "/Models/Forceps"));

        World.Input("click " + Ui + "/Pre");
        Next();
        World.Wait(AnimTime);
        Assert.True(World.Shown(Exp2 + "/Models/Forceps"));
        Assert.False(World.Shown(Exp2 + "/UI/Arrows"));
        Assert.Equal("点击瓶塞，打开大理石试剂瓶", World.Text(Exp2 + "/UI/Tip/Text"));
        World.Input("drag " + Exp2 + "/Models/Forceps " + Exp2 + "/Models/Generator");
        Assert.False(Anim(Exp2).isPlaying);
        Step(Exp2, "click {m}MarbleBottle/Cap");
        Assert.True(World.Shown(Exp2 + "/Models/Forceps"));
        Assert.Equal("用镊子从瓶口夹取大理石，放入锥形瓶", World.Text(Exp2 + "/UI/Tip/Text"));
    }

    [Fact]
    public void QuestionsAreAnsweredByDraggingTheirAnswerOntoThem()
    {
        Open();
        Next(4);
        string[] questions = { "实验室制取二氧化碳所用的药品", "收集二氧化碳的方法", "检验二氧化碳所用的试剂" };
        string question = Ui + "/QA/Question";
        int Right() => Array.IndexOf(questions, World.Text(question + "/Text"));

        string asked = World.Text(question + "/Text");
        int wrong = (Right() + 1) % 3;
        World.Input("drag " + Ui + "/QA/Answers/Answer" + wrong + " " + question);
        Assert.Equal("答错了!", World.Text(Ui + "/QA/AnswerTip/Text"));
        Assert.Equal(asked, World.Text(question + "/Text"));
        Assert.True(World.Shown(Ui + "/QA/Answers/Answer" + wrong));
        for (int i = 0; i < 3; i++)
        {
            int right = Right();
            World.Input("drag " + Ui + "/QA/Answers/Answer" + right + " " + question);
            Assert.False(World.Shown(Ui + "/QA/Answers/Answer" + right));
        }
        Assert.True(World.Shown(Ui + "/QA/FinishTip"));
        Assert.False(World.Shown(question));

        // The quiz keys: D starts again only while it is not finished, F finishes it.
        World.Input("key D");
        Assert.True(World.Shown(Ui + "/QA/FinishTip"));
        Next();
        World.Input("click " + Ui + "/Pre");
        Assert.False(World.Shown(Ui + "/QA/FinishTip"));
        Assert.True(World.Shown(Ui + "/QA/Answers/Answer0") && World.Shown(question));
        World.Input("key F");
        Assert.True(World.Shown(Ui + "/QA/FinishTip"));
    }

    [Fact]
    public void TheDiscussionShowsEachQuestionThenItsAnswerAndTheSummaryOpensLarge()
    {
        Open();
        Next(5);
        string q = Ui + "/Discuss/Question/Text", a = Ui + "/Discuss/Answer/Text";
        Assert.Equal("为什么不用稀硫酸代替稀盐酸？", World.Text(q));
        Assert.Equal("", World.Text(a));
        World.Wait(2.1f);
        Assert.StartsWith("生成的硫酸钙微溶于水", World.Text(a));
        World.Wait(3);
        Assert.Equal("长颈漏斗的下端为什么要伸到液面以下？", World.Text(q));
        Assert.Equal("", World.Text(a));
        // After the last pair it starts again from the first question.
        World.Wait(5);
        Assert.Equal("为什么不用稀硫酸代替稀盐酸？", World.Text(q));

        Next();
        Assert.True(World.Shown(Ui + "/Summary/Summary1"));
        World.Input("click " + Ui + "/Summary/Window/Show");
        Assert.True(World.Shown(Ui + "/Summary/Summary2"));
        Assert.False(World.Shown(Ui + "/Summary/Summary1") || World.Shown(Ui + "/Summary/Window"));
        World.Input("click " + Ui + "/Summary/Summary2");
        Assert.True(World.Shown(Ui + "/Summary/Summary1") && World.Shown(Ui + "/Summary/Window"));
    }

    [Fact]
    public void TheStepButtonsGoBackAndOnWrapAfterTheSummaryAndQuitRelightsTheRoom()
    {
        Open();
        Next();
        Assert.True(World.Shown(Ui + "/Pre"));
        Assert.Equal("下一步", World.Text(Ui + "/Next/Text"));
        World.Input("click " + Ui + "/Pre");
        Assert.True(World.Shown(Ui + "/Cartoon"));
        Assert.False(World.Shown(Ui + "/Introduce"));

        Next(6);
        Assert.True(World.Shown(Ui + "/Summary"));
        Assert.Equal("重新开始", World.Text(Ui + "/Next/Text"));
        Assert.False(World.Shown(Ui + "/Pre"));
        Next();
        Assert.True(World.Shown(Ui + "/Cartoon"));
        Assert.False(World.Shown(Ui + "/Summary"));

        GameObject sun = Sun;
        Assert.False(sun.activeSelf);
        World.Input("click " + Ui + "/Quit");
        Assert.True(sun.activeSelf);
        Assert.True(World.Until(() => World.Shown(Home) && !World.Shown(Window) && !World.Shown(Chem)));
    }
}
