using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LessonObjects;

/// <summary>
/// The sports lessons (data.lessons.sports.json): the broadcast-gymnastics lesson 401 (whole
/// routine, slider, decomposed segments, labels), the segment-by-segment lesson 403 and the sport
/// exam lesson 402 (portrait, main page, controller, texts).
/// </summary>
public class SportsTests
{
    const string Home = "GameManager/UIRoot/Bot/HomePanel";
    const string Window = "GameManager/UIRoot/Bot/KnowleageWindow";
    const string Loading = "GameManager/UIRoot/Top2/LoadingPanel";
    const string Sports = "GameManager/UIRoot/Mid/CKnowledgePointWindowSports";
    const string Bottom = Sports + "/Bottom";
    const string Content = "GameManager/UIRoot/Mid/SportLabelContent";
    const string Ui = "GameManager/CKnowledgeManager/CKUIManager/UIParent";
    const string Label70 = Ui + "/ModelLabelSports70";
    const string MainPage = Ui + "/SportMainPage100";
    const string Controller = Ui + "/SportContrller20";

    /// <summary>
    /// Every clip checked below is looked up on target 60's Animation.
    /// </summary>
    static Animation Anim => Target(60).GetComponentInChildren<Animation>();

    static AnimationState Clip(string name) => Anim[name];

    static float SliderValue => World.Find(Bottom + "/Slider").GetComponent<Slider>().value;

    static AudioSource Sound(int id) => Target(id).GetComponent<AudioSource>();

    static string Blackboard => World.Text(Sports + "/Blackboard/Text");

    /// <summary>Opens the knowledge point the search finds by its name and waits until it is loaded.</summary>
    static void Open(string name)
    {
        BrowseSteps.SearchFor(name);
        Click(BrowseSteps.Bot + "SearchPanel/Result/Scroll/Content/SearchResultItem");
        // The loading panel must first appear and then go. Otherwise the second wait could pass
        // before loading starts.
        Assert.True(World.Until(() => World.Shown(Loading)));
        Assert.True(World.Until(() => !World.Shown(Loading)));
        World.Wait(0.2f);
    }

    static void Click(string path) => World.Input("click " + path);

    [Fact]
    public void TheGymnasticsLessonPlaysPausesScrubsAndHoldsTheLastPose()
    {
        World.BootToHome();
        Open("第九套广播体操");
        Assert.True(World.Shown(Window) && World.Shown(Sports));
        Assert.Contains("共九节", Blackboard);
        Assert.True(World.Shown(Bottom + "/Play") && World.Shown(Bottom + "/DecoStart") && World.Shown(Bottom + "/Slider"));
        Assert.False(World.Shown(Bottom + "/Pause") || World.Shown(Bottom + "/SpecialNext"));
        Assert.True(Target(1).activeSelf && !Target(2).activeSelf);
        // The routine opens on its first frame, with the clip enabled but at speed 0.
        Assert.True(Clip("djt_all").enabled && Clip("djt_all").speed == 0 && Clip("djt_all").time == 0);

        Click(Bottom + "/Play");
        Assert.True(World.Shown(Bottom + "/Pause") && !World.Shown(Bottom + "/Play"));
        Assert.True(Sound(40).isPlaying);
        World.Wait(1);
        // Playback runs at speed 0.25, so after 1 s the slider is near 0.25. The upper bound
        // allows for frame timing.
        Assert.InRange(SliderValue, 0.25f, 0.28f);

        Click(Bottom + "/Pause");
        Assert.Equal(0, Clip("djt_all").speed);
        Assert.False(Sound(40).isPlaying);
        float paused = SliderValue;
        Click(Bottom + "/Sound");
        Assert.True(Sound(40).isPlaying);
        // The sound replays from where the slider was paused, within a few frames.
        Assert.InRange(Sound(40).time, paused, paused + 0.07f);

        // A tap on the bar's middle, then a drag to three quarters (the reset button stands there).
        Click(Bottom + "/Slider");
        // A tap in the middle seeks the clip to 0.5 and keeps it playing.
        Assert.InRange(Clip("djt_all").time, 0.5f, 0.53f);
        Assert.True(World.Shown(Bottom + "/Pause"));
        World.Input("drag " + Bottom + "/Slider " + Bottom + "/Reset");
        Assert.InRange(SliderValue, 0.75f, 0.77f);
        Assert.InRange(Clip("djt_all").time, 0.75f, 0.78f);
        Assert.True(Sound(40).isPlaying);
        // The sound follows the seek to the clip's new time.
        Assert.InRange(Sound(40).time, Clip("djt_all").time - 0.01f, Clip("djt_all").time + 0.07f);

        Assert.True(World.Until(() => SliderValue == 1));
        World.Wait(0.2f);
        // At the end the last pose is held: the clip stays enabled at time 1 with speed 0.
        Assert.True(Clip("djt_all").enabled && Clip("djt_all").speed == 0 && Clip("djt_all").time == 1);
        Assert.True(World.Shown(Bottom + "/Play") && !World.Shown(Bottom + "/Pause"));
        Assert.False(Sound(40).isPlaying);

        Click(Bottom + "/Play");
        // Play after the end starts again from the beginning at speed 0.25.
        Assert.InRange(Clip("djt_all").time, 0, 0.04f);
        Assert.Equal(0.25f, Clip("djt_all").speed);

        Click(Window + "/Top/Quit");
        World.Wait(0.1f);
        Assert.True(World.Shown(BrowseSteps.Bot + "SearchPanel"));
        Assert.False(World.Shown(Sports));
        // Quitting removes every loaded model.
        Assert.Equal(0, CKnowledgeManager.instance.m_KnowledgeModelManager.transform.childCount);
    }

    [Fact]
    public void ADecomposedSegmentPlaysWithItsTextCamerasAndLabelsWhoseBulbOpensItsContent()
    {
        World.BootToHome();
        Open("第九套广播体操");
        Click(Bottom + "/DecoStart");
        Assert.True(World.Shown(Bottom + "/DecoEnd") && World.Shown(Bottom + "/Clock"));
        Assert.False(World.Shown(Bottom + "/Slider") || World.Shown(Bottom + "/Play"));
        for (int i = 0; i < 4; i++)
        {
            // Segment buttons are labelled from 1, while their objects are numbered from 0.
            Assert.Equal((i + 1).ToString(), World.Text(Bottom + "/DecoSlider/" + i + "/Text"));
        }
        Assert.Contains("预备节", Blackboard);
        Assert.True(Clip("djt_0").enabled);
        Assert.InRange(Sound(40).time, 0, 0.07f);
        World.Wait(1.5f);
        // The preparation segment's sound stops by itself within 1.5 s.
        Assert.False(Sound(40).isPlaying);

        Click(Bottom + "/DecoSlider/1");
        Assert.Contains("伸展运动", Blackboard);
        Assert.True(Clip("djt_1").enabled && !Clip("djt_0").enabled);
        Assert.True(Sound(40).isPlaying);
        // Segment 1's music starts at 600/7528, about 0.080.
        Assert.InRange(Sound(40).time, 600 / 7528f, 600 / 7528f + 0.07f);
        Assert.Equal("手臂伸直", World.Text(Label70 + "/height/length/bg/Text"));
        Assert.True(Target(1).activeSelf && !Target(2).activeSelf);
        // The segment repeats once (loopnum 2), on the next camera of its list.
        World.Wait(1.3f);
        Assert.True(Target(2).activeSelf && !Target(1).activeSelf);
        Assert.True(World.Shown(Label70));

        Click(Bottom + "/HideLabel");
        Assert.False(World.Shown(Label70) || World.Shown(Bottom + "/HideLabel"));
        Click(Bottom + "/ShowLabel");
        Assert.True(World.Shown(Label70) && World.Shown(Bottom + "/HideLabel"));

        Click(Label70 + "/height/length/bg/Bulb");
        Assert.Equal("两臂经前向上举起，掌心相对。\n手臂伸直贴近耳朵，抬头挺胸，眼看手背。", World.Text(Content + "/Scroll/Viewport/Content/Text"));
        Click(Content + "/Close");
        Assert.False(World.Shown(Content));

        Click(Bottom + "/DecoEnd");
        Assert.True(World.Shown(Bottom + "/Slider") && World.Shown(Bottom + "/Play") && World.Shown(Bottom + "/DecoStart"));
        Assert.False(World.Shown(Bottom + "/DecoSlider"));
        Assert.Contains("共九节", Blackboard);
        Assert.True(Clip("djt_all").enabled && Clip("djt_all").speed == 0 && !Clip("djt_1").enabled);
    }

    [Fact]
    public void EachRoutineStartsASegmentsMusicAtItsFrameAndTheVoiceSwitchSeeksIt()
    {
        JsonObject lesson = World.Server.Data["lessons"]["401"].AsObject();
        try
        {
            // Each routine has its own start point for segment 2, e.g. 1195/7528 ≈ 0.159 for djt.
            // djt must stay last, because the checks after the loop run on it.
            foreach (var (routine, frame) in new[] { ("fflx", 1029 / 8103f), ("wdqc", 1061 / 8029f), ("djt", 1195 / 7528f) })
            {
                lesson["WebGltfUrl"] = routine;
                World.BootToHome();
                Open("广播体操");
                Click(Bottom + "/DecoStart");
                World.Wait(1.5f);
                Click(Bottom + "/DecoSlider/2");
                Assert.InRange(Sound(40).time, frame, frame + 0.07f);
            }

            Click(Bottom + "/DecoSlider/1");
            World.Wait(0.3f);
            Click(Window + "/LeftMenus/Voice");
            // Turning the voice off stops the sound.
            Assert.False(Sound(40).isPlaying);
            World.Wait(0.4f);
            Click(Window + "/LeftMenus/Voice");
            // Turning the voice back on seeks to the segment's start plus the clip's progress.
            float expected = 600 / 7528f + Clip("djt_1").time;
            Assert.InRange(Sound(40).time, expected - 0.07f, expected + 0.01f);

            // A routine name the window does not know: a segment plays its own sound from the
            // start.
            lesson["WebGltfUrl"] = "xyz";
            World.BootToHome();
            Open("广播体操");
            Click(Bottom + "/DecoStart");
            World.Wait(1.5f);
            Click(Bottom + "/DecoSlider/2");
            Assert.Contains("扩胸运动", Blackboard);
            Assert.True(Sound(40).isPlaying);
            Assert.InRange(Sound(40).time, 0, 0.07f);
        }
        finally
        {
            // The lesson data is shared between tests, so the routine is put back even if an
            // assertion fails.
            lesson["WebGltfUrl"] = "djt";
        }
    }

    [Fact]
    public void ASegmentsOnlyLessonStepsThroughItsSegmentsWithTheirNarration()
    {
        World.BootToHome();
        Open("前滚翻");
        Assert.True(World.Shown(Bottom + "/SpecialPre") && World.Shown(Bottom + "/SpecialNext") && World.Shown(Bottom + "/Play"));
        Assert.False(World.Shown(Bottom + "/DecoStart") || World.Shown(Bottom + "/HideLabel") || World.Shown(Bottom + "/ShowLabel"));
        Assert.Contains("蹲撑", Blackboard);
        // Only the current segment's sound is enabled.
        Assert.True(Sound(41).enabled && !Sound(42).enabled);

        Click(Bottom + "/SpecialNext");
        Assert.Contains("低头团身", Blackboard);
        Assert.True(Clip("roll_1").enabled && Clip("roll_1").speed == 0);
        // Stepping on starts the segment's narration but leaves its clip at speed 0 until Play.
        Assert.True(Sound(42).isPlaying && !Target(41).activeSelf);

        Click(Bottom + "/Play");
        Assert.True(World.Shown(Bottom + "/Pause"));
        World.Wait(0.5f);
        Assert.Equal(0.25f, Clip("roll_1").speed);
        Assert.True(Clip("roll_1").time > 0.1f);
        Click(Bottom + "/Pause");
        float time = Clip("roll_1").time;
        World.Wait(0.5f);
        Assert.Equal(time, Clip("roll_1").time);
        Click(Bottom + "/Play");
        Assert.True(World.Until(() => World.Shown(Bottom + "/Play")));
        // When the clip ends, Play shows again and the clip holds at time 1.
        Assert.Equal(1, Clip("roll_1").time);

        // From segment 1, two steps back wrap round to the last segment, roll_3, and one step on
        // wraps to the first.
        Click(Bottom + "/SpecialPre");
        Click(Bottom + "/SpecialPre");
        Assert.Contains("蹲立", Blackboard);
        Assert.True(Clip("roll_3").enabled && Sound(44).isPlaying);
        Click(Bottom + "/SpecialNext");
        Assert.Contains("蹲撑", Blackboard);
    }

    [Fact]
    public void TheSportExamLessonOpensInPortraitWithItsPagesModesAndTexts()
    {
        World.BootToHome();
        Open("立定跳远");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.False(World.Shown(Window) || World.Shown(Home));
        Assert.Equal("立定跳远", World.Text(MainPage + "/Top/Title"));
        Assert.Contains("中考体育的必考项目", World.Text(MainPage + "/Intro/Full"));
        Assert.Equal("动作要领", World.Text(MainPage + "/Item1/Entry/Text"));
        Assert.Equal("评分标准", World.Text(MainPage + "/Item2/Entry/Text"));
        // The picture loads asynchronously, so its sprite is awaited.
        Assert.True(World.Until(() => World.Find(MainPage + "/Picture/Image").GetComponent<Image>().sprite != null));
        Assert.Equal(64, World.Find(MainPage + "/Picture/Image").GetComponent<Image>().sprite.texture.width);

        Click(MainPage + "/Item1/Entry");
        Assert.False(World.Shown(MainPage));
        Assert.True(Visible(20) && Visible(60) && Target(1).activeSelf);
        Assert.Equal("连续动作", World.Text(Controller + "/Bottom/Mode/Text"));
        // Continuous mode has no Next button.
        Assert.False(World.Shown(Controller + "/Bottom/Next"));

        Click(Controller + "/Bottom/PlayOrPause");
        Assert.Equal("暂停", World.Text(Controller + "/Bottom/PlayOrPause/Text"));
        Assert.True(Clip("jump_all").enabled);
        Assert.True(World.Until(() => Sound(5).isPlaying && Sound(5).clip.name == "jump_all"));
        Assert.True(World.Until(() => World.Text(Controller + "/Bottom/PlayOrPause/Text") == "播放"));
        // When the routine finishes, the toggle resets and its text returns to 播放.
        Assert.False(World.Find(Controller + "/Bottom/PlayOrPause").GetComponent<Toggle>().isOn);

        Click(Controller + "/Bottom/Mode");
        Assert.Equal("分解动作", World.Text(Controller + "/Bottom/Mode/Text"));
        Assert.False(World.Shown(Controller + "/Bottom/PlayOrPause"));
        // In decomposed mode, Pre is disabled on the first step.
        Assert.False(World.Find(Controller + "/Bottom/Pre").GetComponent<Button>().interactable);
        Click(Controller + "/Bottom/Next");
        Assert.True(Clip("jump_1").enabled);
        Assert.True(World.Until(() => Visible(80)));
        Assert.Equal("屈膝摆臂", World.Text(Ui + "/80/height/length/bg/Text"));
        Click(Controller + "/Bottom/Text");
        Assert.Contains("预摆", World.Text(Controller + "/SportText/Content"));
        Click(Controller + "/SportText/Close");
        // Closing the text panel also hides label 80.
        Assert.False(World.Shown(Controller + "/SportText") || Visible(80));
        Click(Controller + "/Bottom/Next");
        Click(Controller + "/Bottom/Next");
        Assert.True(Clip("jump_3").enabled);
        // jump_3 leaves the jumper at x = 0.8, compared to 3 decimal places.
        Assert.Equal(0.8f, Target(60).transform.Find("Jumper").localPosition.x, 3);
        Click(Controller + "/Bottom/Pre");
        Assert.True(Clip("jump_2").enabled);

        Click(Controller + "/Top/View");
        // View switches between portrait with target 1 and landscape with target 2.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.True(Target(2).activeSelf && !Target(1).activeSelf);
        Click(Controller + "/Top/View");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(Target(1).activeSelf && !Target(2).activeSelf);

        Click(Controller + "/Top/Back");
        Assert.True(World.Shown(MainPage));
        Assert.False(Visible(20) || Visible(60) || Target(1).activeSelf);

        Click(MainPage + "/Item2/Entry");
        Assert.True(Visible(90) && Visible(20));
        Assert.Equal("连续动作", World.Text(Controller + "/Bottom/Mode/Text"));
        Assert.Contains("满分", World.Text(Ui + "/SportText90/Content"));
        Click(Ui + "/SportText90/Close");
        Assert.False(Visible(90));
        Assert.True(Visible(81));
        // Closing the scoring text shows label 81 at unit scale.
        Assert.Equal(Vector3.one, Target(81).transform.localScale);

        Click(Controller + "/Top/Back");
        Click(MainPage + "/Top/Back");
        World.Wait(0.1f);
        Assert.True(World.Shown(Home));
        // Leaving the main page deactivates the knowledge manager itself. Quitting the gymnastics
        // lesson only empties its models.
        Assert.False(CKnowledgeManager.instance.gameObject.activeSelf);
    }

    [Fact]
    public void AnExamLabelsBulbOpensItsContentOrRaisesItsEvent()
    {
        World.BootToHome();
        Open("立定跳远");
        Click(MainPage + "/Item1/Entry");
        Click(Controller + "/Bottom/Mode");
        Click(Controller + "/Bottom/Next");
        Assert.True(World.Until(() => Visible(80)));
        Click(Ui + "/80/height/length/bg/Bulb");
        Assert.Equal("摆臂与屈膝协调配合，\n重心落在前脚掌。", World.Text(Content + "/Scroll/Viewport/Content/Text"));
        Click(Content + "/Close");

        Click(Controller + "/Bottom/Next");
        Click(Controller + "/Bottom/Next");
        Assert.False(Visible(80));
        Assert.True(World.Until(() => Visible(81)));
        Click(Ui + "/81/height/length/bg/Bulb");
        // Label 81's bulb raises an event that shows panel 90 instead of the content window.
        Assert.False(World.Shown(Content));
        Assert.True(Visible(90));
    }
}
