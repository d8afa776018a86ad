using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The physics lesson (kid 301 in data.lessons.physics.json): its step window and the lever
/// balance experiment (K/Physics/LeverExperiment) with the exercise (K/Physics/LeverQuestion).
/// </summary>
public class PhysicsTests
{
    const string Ui = "GameManager/CKnowledgeManager/CKUIManager/UIParent";
    const string Window = "GameManager/UIRoot/Mid/CKnowledgePointWindowPhysics";
    const string Bottom = Window + "/NavWidget/Bottom/";
    const string Exp = Ui + "/LeverExperiment";
    const string Lever = Exp + "/Lever";
    const string Tray = Lever + "/Weights/Weight(Clone)";
    const string Question = Ui + "/LeverQuestion";

    static TDRotation Rotation => World.Find(Lever + "/Bar").GetComponent<TDRotation>();

    static string Blackboard => World.Text(Window + "/Blackboard/Text");

    /// <summary>A lesson object is shown: active, and not scaled away as a hidden one is.</summary>
    static bool Visible(string path)
    {
        GameObject go = World.Find(path);
        return go != null && go.transform.localScale != Vector3.zero;
    }

    /// <summary>Opens the lesson as a guest, as a search result does, and waits for the loading.</summary>
    static void Open()
    {
        World.BootToHome();
        World.OpenKnowledgePoint(301);
        World.WaitLoaded(Window);
    }

    /// <summary>Goes to the experiment step and sets the stand on the desk.</summary>
    static void PlaceLever()
    {
        World.Input("click " + Bottom + "Next");
        World.Input("drag " + Exp + "/Stand " + Exp + "/Entry");
        Assert.True(World.Until(() => World.Shown(Lever)));
        World.Wait(0.1f);
    }

    /// <summary>Levels the lever's arms with the left slider.</summary>
    static void LevelArms()
    {
        World.Input("drag " + Lever + "/SliderLeft " + Lever + "/SliderLeft/Scale/2");
        Assert.True(World.Until(() => Rotation.isAdjustmentBalance));
    }

    /// <summary>Hangs count weights from the tray at the slot of the given arm length.</summary>
    static void Hang(string side, int length, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            World.Input("drag " + Tray + " " + Lever + "/Bar/" + side + "/" + length);
        }
    }

    /// <summary>Waits for the lever's tilt to end.</summary>
    static void Settle() => World.Wait(3.2f);

    static string Row(int n) =>
        string.Join(",", new[] { "F1", "L1", "F2", "L2" }.Select(c => World.Text(Exp + "/Table/" + n + "/" + c + "/Text")));

    [Fact]
    public void TheLeverExperimentRunsFromOpeningTheLessonToAFilledTable()
    {
        Open();
        Assert.Contains("这根硬棒就是杠杆", Blackboard);
        Assert.Equal("SkyPhysics", RenderSettings.skybox.name);
        Assert.Contains("F1L1＝F2L2", World.Text(Window + "/NavWidget/Right/KnowPoint/Text"));
        Assert.False(Visible(Exp));

        World.Input("click " + Bottom + "Next");
        Assert.Contains("探究杠杆的平衡条件", Blackboard);
        Assert.True(Visible(Exp) && !World.Shown(Lever));
        World.Input("drag " + Exp + "/Stand " + Exp + "/Entry");
        Assert.True(World.Until(() => World.Shown(Lever) && World.Shown(Exp + "/Table")));
        Assert.False(World.Shown(Exp + "/Stand") || World.Shown(Exp + "/Entry"));
        World.Wait(0.1f);
        Assert.Equal(2, Rotation.m_sliderRight.value);
        LevelArms();
        Assert.Contains("在杠杆左右两边分别挂上钩码", World.Text(Exp + "/Guide"));

        Hang("Left", 15, 2);
        Hang("Right", 10, 3);
        Assert.True(World.Until(() => World.Shown(Lever + "/Record")));
        Assert.Contains("记录并测量", World.Text(Exp + "/Guide"));
        Assert.Equal("F1=2N", World.Text(Lever + "/Bar/WeightFrameL/Text"));
        Assert.Equal("L2=10cm", World.Text(Lever + "/Bar/LeverLenghtR/Text"));
        World.Input("click " + Lever + "/Record");
        Assert.Equal("2,15,3,10", Row(1));
        Assert.Contains("再做2次", World.Text(Exp + "/Guide"));
        Assert.Equal(0, World.Find(Lever + "/Bar/Left/15").transform.childCount);

        Hang("Left", 20);
        Hang("Right", 10, 2);
        Assert.True(World.Until(() => World.Shown(Lever + "/Record")));
        World.Input("click " + Lever + "/Record");
        Hang("Left", 5, 4);
        Hang("Right", 20);
        Assert.True(World.Until(() => World.Shown(Lever + "/AllButton")));
        Assert.Equal(new[] { "2,15,3,10", "1,20,2,10", "4,5,1,20" }, new[] { Row(1), Row(2), Row(3) });
        Assert.Equal(PhyContanst.Text_Level_Guide04, World.Text(Exp + "/Guide"));

        // Measuring again empties the table and goes back to levelling the arms.
        World.Input("click " + Lever + "/AllButton/Again");
        Assert.Equal(",,,", Row(1));
        Assert.False(Rotation.isAdjustmentBalance);
        Assert.Equal(0, Rotation.m_sliderLeft.value);
    }

    [Fact]
    public void TheLeverTiltsByTheTorquesAndCountsOnlyALevelHang()
    {
        Open();
        PlaceLever();

        // Weights can't hang before the arms are level: the weight goes back to the tray.
        Hang("Left", 15);
        Assert.Equal(0, World.Find(Lever + "/Bar/Left/15").transform.childCount);
        Assert.Contains("并调节杠杆平衡", World.Text(Exp + "/Guide"));
        LevelArms();

        // Left 2 N at 15 cm against right 1 N at 10 cm: 30 - 10, 0.4° a unit, the left side down.
        Hang("Left", 15, 2);
        Hang("Right", 10);
        Settle();
        Assert.Equal(8f, Rotation.RotationAngle);
        Assert.Equal(8f, Rotation.transform.localEulerAngles.z, 2);
        Assert.Equal(352f, World.Find(Lever + "/Bar/Left/15").transform.localEulerAngles.z, 2);
        Assert.False(World.Shown(Lever + "/Record"));

        // Moving the left stack to 5 cm: 10 against 10 is level, and the trial counts.
        World.Input("drag " + Lever + "/Bar/Left/15/Weight(Clone) " + Lever + "/Bar/Left/5");
        Assert.Equal(2, World.Find(Lever + "/Bar/Left/5").transform.childCount);
        Assert.True(World.Until(() => World.Shown(Lever + "/Record")));
        Assert.Equal(0f, Rotation.RotationAngle);
    }

    [Fact]
    public void ARemovedStackNoLongerWeighsOnTheLever()
    {
        Open();
        PlaceLever();
        LevelArms();
        Hang("Left", 15, 3);
        Hang("Right", 10);
        Settle();
        Assert.Equal(14f, Rotation.RotationAngle);

        // The recycle bin shows while a weight is dragged; the bottom weight takes its stack along.
        Assert.False(World.Shown(Lever + "/Recycle"));
        World.Input("drag " + Lever + "/Bar/Left/15/Weight(Clone) " + Lever + "/Recycle");
        World.Wait(0.6f);
        Assert.Equal(0, World.Find(Lever + "/Bar/Left/15").transform.childCount);
        Assert.False(World.Shown(Lever + "/Recycle"));
        Assert.Equal(-4f, Rotation.RotationAngle);

        // The left side takes weights anywhere again.
        Hang("Left", 10);
        Assert.True(World.Until(() => World.Shown(Lever + "/Record")));
        Assert.Equal(1, World.Find(Lever + "/Bar/Left/10").transform.childCount);
    }

    [Fact]
    public void TheStepsWrapAroundWithTheirTextAndNarrationAndEndOnTheExercise()
    {
        Open();
        AudioSource Narration(string clip) => CKnowledgeManager.instance.m_CKAudioManager
            .GetComponentsInChildren<AudioSource>().First(a => a.clip != null && a.clip.name == clip);
        Assert.True(World.Until(() => Narration("lever").isPlaying));
        Assert.False(World.Shown(Bottom + "Play"));

        World.Input("click " + Bottom + "Pre");
        Assert.Contains("练一练", Blackboard);
        Assert.True(Visible(Question) && !Visible(Exp));
        Assert.True(Narration("question").isPlaying && !Narration("lever").isPlaying);
        World.Input("click " + Bottom + "Next");
        Assert.Contains("这根硬棒就是杠杆", Blackboard);
        Assert.False(Visible(Question));

        World.Input("click " + Window + "/NavWidget/BottomRight/BR");
        Assert.Equal(-50f, World.Find(Window + "/NavWidget/Right").transform.localPosition.x);
        World.Input("click " + Window + "/NavWidget/BottomRight/BR");
        Assert.Equal(500f, World.Find(Window + "/NavWidget/Right").transform.localPosition.x);

        World.Input("click " + Bottom + "Pre");
        World.Input("click " + Question + "/Options/A");
        Assert.True(World.Shown(Question + "/Error") && !World.Shown(Question + "/Correct"));
        World.Input("click " + Question + "/Options/B");
        Assert.True(World.Shown(Question + "/Correct") && !World.Shown(Question + "/Error"));
    }
}
