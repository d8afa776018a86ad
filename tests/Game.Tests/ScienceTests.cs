/*
 * Drives the science lesson and the two hotfix lessons end to end. Each test boots to the home
 * page, opens a knowledge point by id and sends click and drag input lines by scene path. It then
 * asserts on what is shown, on texts, positions and audio. Lesson objects are reached by number
 * through Target, Visible and TextOf from LessonObjects. PathOf quotes a target's path so an input
 * line can name paths that contain spaces. The path constants give where the UI, window, loading
 * panel, drop list, seed model and the two game prefabs sit in the scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LessonObjects;

/// <summary>
/// The science lesson (kid 601, type "6": guide, pictures onto 3D-tracked slots, the plant
/// carousel, models onto their squares, the experiment panel) and the special science hotfix
/// lessons (type "8": the rubber-band car, 801, and the engine, 802).
/// </summary>
public class ScienceTests
{
    const string Ui = "GameManager/CKnowledgeManager/CKUIManager/UIParent";
    const string Window = "GameManager/UIRoot/Bot/KnowleageWindow";
    const string Loading = "GameManager/UIRoot/Top2/LoadingPanel";
    const string Home = "GameManager/UIRoot/Bot/HomePanel";
    /// <summary>
    /// Content of the drop list's scroll view: pictures sit here as DropItem children, and a
    /// picture sent back from a wrong slot is reparented here.
    /// </summary>
    const string List = Ui + "/ScienceDrop/Scroll View/Viewport/Content";
    /// <summary>
    /// The seed's mesh is the drag handle, while its parent transform is what moves when the seed
    /// is planted.
    /// </summary>
    const string Seed = "GameManager/CKnowledgeManager/Models/64/Seed/Mesh";
    /// <summary>
    /// The (Clone) suffix is Unity's name for an instantiated prefab, so the car and engine games
    /// are reached under Main with it.
    /// </summary>
    const string Car = "GameManager/Main/CarGame(Clone)";
    const string EngineGame = "GameManager/Main/EngineGame(Clone)";

    /// <summary>The quoted path of a lesson object, as an input line names it.</summary>
    static string PathOf(int id) => "\"" + Device.PathOf(Target(id)) + "\"";

    /// <summary>Boots to the home page as a guest and opens a knowledge point as a search result does.</summary>
    static void Open(int kid)
    {
        World.BootToHome();
        // Does not wait for loading; the hotfix test calls this directly so it can catch the
        // loading panel before the lesson is ready.
        World.OpenKnowledgePoint(kid);
    }

    /// <summary>Boots to the home page as a guest, opens a knowledge point and waits until it is loaded.</summary>
    static void OpenLoaded(int kid)
    {
        Open(kid);
        // Until's result is asserted, so a lesson that never finishes loading fails here rather
        // than in a later, less telling assertion.
        Assert.True(World.Until(() => World.Loaded()));
    }

    /// <summary>
    /// Opens lesson 601 loaded and lets 0.2 s pass before the test acts; most science tests start
    /// here.
    /// </summary>
    static void OpenScience()
    {
        OpenLoaded(601);
        World.Wait(0.2f);
    }

    /// <summary>A drag between two objects the paths can't tell apart (the squares share a name).</summary>
    static void Drag(GameObject from, GameObject to)
    {
        Pointer.Drag(from, to);
        World.Settle();
    }

    /// <summary>
    /// The squares share one name, so a square is picked by its model id (GetId) among all
    /// CKModelTartgetSquare children of target 75, inactive ones included; First throws if no
    /// square has that id.
    /// </summary>
    static GameObject Square(int model) => Target(75).GetComponentsInChildren<CKModelTartgetSquare>(true).First(s => s.GetId == model).gameObject;

    /// <summary>
    /// The guide window's audio source; the voice tests assert on its isPlaying and clip.
    /// </summary>
    static AudioSource GuideVoice => Target(80).GetComponent<ScienceGudieWindow>().m_audioSource;

    /// <summary>
    /// A slot's hint opacity, 0 while hidden and 1 while the matching picture is being dragged.
    /// </summary>
    static float Hint(int slot) => Target(slot).GetComponent<CanvasGroup>().alpha;

    [Fact]
    public void TheScienceLessonOpensWithItsGuidePicturesSlotsAndPlant()
    {
        OpenLoaded(601);
        Assert.True(World.Shown("GameManager/UIRoot/Mid/CKnowledgePointWindowScience"));
        Assert.False(World.Shown(Home));

        // Target 1 is the camera whose projection places the slots over the 3D plant.
        Assert.True(Visible(1) && Target(1).GetComponent<Camera>() != null);
        Assert.Contains("植物的身体", TextOf(10));
        Assert.True(Visible(80));
        // The leading rich-text tag draws its word with alpha 00, so it takes up space but is not
        // seen.
        Assert.Equal("<color=#00000000>颜色</color>植物的身体由根、茎、叶、花等部分组成。\n把左边的图片拖到植物对应的部位上吧！",
            Target(80).GetComponent<ScienceGudieWindow>().m_text.text);
        Assert.True(Visible(60) && World.Shown("GameManager/CKnowledgeManager/Models/60/Plant/Leaf"));
        // Carousel, other models, squares, experiment panel and event text 11 all start hidden.
        Assert.False(Visible(61) || Visible(64) || Visible(70) || Visible(75) || Visible(90) || Visible(11));

        // Pictures are named DropItem followed by their id, so target 30 is the picture DropItem30
        // in the list content.
        Assert.Equal(List + "/DropItem30", Device.PathOf(Target(30)));
        // The sprite is not set at once, so the test waits until picture 31 has one before
        // checking its 40-pixel width.
        Assert.True(World.Until(() => World.Find(List + "/DropItem31/Picture").GetComponent<Image>().sprite != null));
        Assert.Equal(40, World.Find(List + "/DropItem31/Picture").GetComponent<Image>().sprite.texture.width);
        // The slots wait unseen on the plant's root and leaf as camera 1 sees them.
        Camera camera = Target(1).GetComponent<Camera>();
        // Camera 1 projects the leaf's world point (0.6, 1.4, 0) to the screen; slot 21 must sit
        // exactly at that x and y, the depth being dropped by the Vector2 cast.
        Vector3 leaf = camera.WorldToScreenPoint(new Vector3(0.6f, 1.4f, 0));
        Assert.Equal(new Vector2(leaf.x, leaf.y), (Vector2)Target(21).transform.position);
        // Slot 20 is active but both hints are at alpha 0, so the slots are present yet unseen.
        Assert.True(Visible(20) && Hint(20) == 0 && Hint(21) == 0);
    }

    [Fact]
    public void TheGuideSpeaksOnceTheLessonIsEnteredAndFollowsTheVoiceToggle()
    {
        OpenScience();
        // Entering the lesson starts the guide voice.
        Assert.True(GuideVoice.isPlaying);
        Assert.Equal("http://static.edu-content.example/knowledge/601/guide.ogg", GuideVoice.clip.name);
        // An animator speed of 1 means the guide animation runs at normal pace while the voice
        // plays.
        Assert.Equal(1, Target(80).GetComponent<ScienceGudieWindow>().animator.speed);

        // The left-menu voice button clears CUserInfoManager.IsOpenVoice and stops the guide at
        // once.
        World.Input("click " + Window + "/LeftMenus/Voice");
        Assert.False(CUserInfoManager.instance.IsOpenVoice || GuideVoice.isPlaying);
        // Button 40 opens the experiment panel and 43 goes back; the guide shows again but stays
        // silent because the voice is off.
        World.Input("click " + PathOf(40));
        World.Input("click " + PathOf(43));
        Assert.True(Visible(80));
        Assert.False(GuideVoice.isPlaying);
        // Turning the voice back on plays the guide immediately.
        World.Input("click " + Window + "/LeftMenus/Voice");
        Assert.True(GuideVoice.isPlaying);

        // With the voice off the guide stays silent when the lesson is entered.
        World.Input("click " + Window + "/LeftMenus/Voice");
        World.Input("click " + Window + "/Top/Quit");
        Assert.True(World.Until(() => World.Shown(Home)));
        Assert.False(World.Shown("GameManager/UIRoot/Mid/CKnowledgePointWindowScience"));
        // Reopened without booting again, so the voice setting carries over: the clip is loaded
        // but not played.
        World.OpenKnowledgePoint(601);
        World.WaitLoaded();
        Assert.True(Visible(80) && GuideVoice.clip != null);
        Assert.False(GuideVoice.isPlaying);
    }

    [Fact]
    public void APictureDraggedOntoItsSlotShowsWhatItsEventNames()
    {
        OpenScience();
        // Picture 30 dropped on its own slot 20 shows event text 11, deactivates the picture and
        // leaves the hint at 0.
        World.Input("drag " + PathOf(30) + " " + PathOf(20));
        Assert.True(Visible(11));
        Assert.Contains("根：把植物固定在土里", TextOf(11));
        Assert.False(Target(30).activeSelf);
        Assert.Equal(0, Hint(20));
        // Only this picture's event shows; text 12 belongs to the leaf picture, as the next test
        // shows.
        Assert.False(Visible(12));
    }

    [Fact]
    public void APictureGoesBackToTheListFromAnotherSlotOrWhenTheDragRunsAlongTheList()
    {
        OpenScience();
        GameObject leaf = Target(31);
        // Only the slot of the dragged picture takes drops while it is dragged.
        Pointer.Drag(leaf, Target(20));
        // On its way back the picture is briefly a child of the ScienceDrop root; the check must
        // pass before World.Settle lets the return finish.
        Assert.True(World.Until(() => leaf.transform.parent.name == "ScienceDrop", 1));
        // While the picture is still in play, only its own slot 21 shows a hint (alpha 1), and
        // slot 20 stays at 0.
        Assert.Equal(1, Hint(21));
        Assert.Equal(0, Hint(20));
        World.Settle();
        Assert.Equal(List, Device.PathOf(leaf.transform.parent.gameObject));
        // It returns to its old sibling index 1, after picture 30, active and blocking raycasts
        // again so it can be dragged once more.
        Assert.Equal(1, leaf.transform.GetSiblingIndex());
        Assert.True(leaf.activeSelf && leaf.GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.True(Hint(20) == 0 && Hint(21) == 0);
        Assert.False(Visible(11) || Visible(12));

        // A drag that starts along the list scrolls it instead.
        World.Input("drag " + PathOf(30) + " \"" + Ui + "/ScienceDrop/Scroll View\"");
        Assert.Equal(List, Device.PathOf(Target(30).transform.parent.gameObject));
        Assert.Equal(0, Hint(20));
        Assert.False(Visible(11));

        // The leaf on its own slot 21 then succeeds and shows event 12 alone.
        World.Input("drag " + PathOf(31) + " " + PathOf(21));
        Assert.True(Visible(12) && !Visible(11));
        Assert.False(leaf.activeSelf);
    }

    [Fact]
    public void TheCarouselTurnsBothWaysAndItsMiddlePlantRaisesItsEvent()
    {
        OpenScience();
        // Button 41 swaps the main scene for carousel 70: the plant, guide, pictures and camera 1
        // are all turned off.
        World.Input("click " + PathOf(41));
        Assert.True(Visible(70) && Visible(43));
        Assert.False(Visible(60) || Visible(80) || Visible(30));
        Assert.False(Target(1).activeSelf);
        string carousel = Device.PathOf(Target(70));
        // Local helpers: a plant's model transform, and a carousel anchor point found by its name.
        Transform Plant(int id) => Target(id).GetComponent<CKModel>().ModelGameObject.transform;
        Vector3 Point(string name) => World.Find(carousel + "/" + name).transform.position;
        // Plant 61 starts in Current at scale 100; 62 waits at NextModel and 63 at PreModel, the
        // side plants at about a third of that scale (33.3).
        Assert.Equal(Point("Current"), Plant(61).position);
        Assert.Equal(new Vector3(100, 100, 100), Plant(61).localScale);
        Assert.Equal(Point("NextModel"), Plant(62).position);
        Assert.Equal(Point("PreModel"), Plant(63).position);
        Assert.Equal(33.3f, Plant(62).localScale.x, 2);

        // Next shifts every plant one place: 62 moves to Current and 63 to NextModel.
        World.Input("click " + carousel + "/Next");
        Assert.Equal(Point("Current"), Plant(62).position);
        Assert.Equal(Point("NextModel"), Plant(63).position);
        // Clicking the middle plant raises that plant's event, text 14.
        World.Input("click " + carousel + "/Current");
        Assert.True(Visible(14));
        Assert.Contains("玉米", TextOf(14));

        // Two Pre clicks from 62 go 62 to 61 to 63, so the turn wraps around backwards as well.
        World.Input("click " + carousel + "/Pre");
        World.Input("click " + carousel + "/Pre");
        Assert.Equal(Point("Current"), Plant(63).position);
        World.Input("click " + carousel + "/Current");
        // A new event replaces the old one: 15 shows and 14 hides.
        Assert.True(Visible(15) && !Visible(14));

        // Leaving keeps only the picked plant, back in its own place.
        World.Input("click " + PathOf(43));
        // Back (43) brings camera 1 and the main plant back.
        Assert.True(Target(1).activeSelf && Visible(60));
        // Of the three carousel plants only the last one picked, 63, stays active.
        Assert.True(Plant(63).gameObject.activeSelf);
        Assert.False(Plant(61).gameObject.activeSelf || Plant(62).gameObject.activeSelf);
    }

    [Fact]
    public void ThePictureCarouselSwipesBothWaysAndSaysThePlantInTheMiddle()
    {
        OpenScience();
        // Button 44 opens picture view 50 in place of the plant.
        World.Input("click " + PathOf(44));
        Assert.True(Visible(50) && !Visible(60));
        string view = Device.PathOf(Target(50));
        Transform content = World.Find(view + "/Content").transform;
        AudioSource voice = World.Find(view + "/AudiosMain").GetComponent<AudioSource>();
        // The middle of the five content children, index 2, is the centred picture, and its label
        // names the plant.
        string Middle() => content.GetChild(2).GetComponentInChildren<Text>().text;
        Assert.Equal(5, content.childCount);
        Assert.Equal("向日葵", Middle());
        // The centred picture's image is 200 by 200.
        Assert.Equal(new Vector2(200, 200), content.GetChild(2).GetComponentInChildren<Image>().rectTransform.sizeDelta);

        // The list starts at its first plant: a swipe to the right does nothing yet.
        World.Input("drag " + view + " " + view + "/Right");
        // Waits one second for the swipe to finish before the middle is read.
        World.Wait(1);
        Assert.Equal("向日葵", Middle());

        // Swiping left moves on by one plant while the content keeps exactly five children.
        World.Input("drag " + view + " " + view + "/Left");
        World.Wait(1);
        Assert.Equal(5, content.childCount);
        Assert.Equal("玉米", Middle());
        // The centred label gets font size 35, and the view's main audio plays the clip of the new
        // middle plant.
        Assert.Equal(35, content.GetChild(2).GetComponentInChildren<Text>().fontSize);
        Assert.Equal("Plant02", voice.clip.name);
        Assert.True(voice.isPlaying);

        // Swiping right goes back to the first plant and its clip.
        World.Input("drag " + view + " " + view + "/Right");
        World.Wait(1);
        Assert.Equal("向日葵", Middle());
        Assert.Equal("Plant01", voice.clip.name);
    }

    [Fact]
    public void AModelDraggedOntoItsSquareIsPlantedAndAnotherSquareSendsItBack()
    {
        OpenScience();
        // Button 42 shows squares 75, with squares for models 64 and 65.
        World.Input("click " + PathOf(42));
        Assert.True(Visible(75) && Square(64).activeSelf && Square(65).activeSelf);
        // The seed's parent starts at (300, 700, 0).
        Transform seed = World.Find(Seed).transform.parent;
        Assert.Equal(new Vector3(300, 700, 0), seed.position);

        // Dropped on the wrong square 65, the seed goes back to its start, no event 16 appears and
        // square 64 stays.
        Drag(World.Find(Seed), Square(65));
        Assert.Equal(new Vector3(300, 700, 0), seed.localPosition);
        Assert.False(Visible(16));
        Assert.True(Square(64).activeSelf);

        // On its own square 64 the seed is planted: event 16 shows, the seed moves to (1300, 700,
        // 0), and square 64 is hidden while 65 remains.
        Drag(World.Find(Seed), Square(64));
        Assert.True(Visible(16));
        Assert.Contains("种子种进了花盆", TextOf(16));
        Assert.Equal(new Vector3(1300, 700, 0), seed.position);
        Assert.False(Square(64).activeSelf);
        Assert.True(Square(65).activeSelf);
        Assert.False(Visible(17));
    }

    [Fact]
    public void PaperClipsLaidAlongTheBookAndThenThePhonographMeasureThem()
    {
        OpenScience();
        // Button 45 opens game 66, hiding the plant and camera 1; the game root is the model
        // object of its CKModel.
        World.Input("click " + PathOf(45));
        Assert.True(Visible(66) && !Visible(60));
        Assert.False(Target(1).activeSelf);
        string game = Device.PathOf(Target(66).GetComponent<CKModel>().ModelGameObject);
        // One of the five books, picked at random, is the one measured.
        Assert.Single(World.Find(game + "/Stage0/Books").GetComponentsInChildren<Image>());
        // clip is the drag source, placed collects the copies laid down, and snap is the sound
        // played on each placement.
        Transform clip = World.Find(game + "/Stage0/Clip").transform;
        Transform placed = World.Find(game + "/Placed").transform;
        AudioSource snap = World.Find(game + "/Audio/Snap").GetComponent<AudioSource>();

        // A drop on the Auto button does not count as a placement: nothing is laid, the clip stays
        // at (960, 200, 0) and no sound plays.
        World.Input("drag " + game + "/Stage0/Clip " + game + "/Auto");
        Assert.Equal(0, placed.childCount);
        Assert.Equal(new Vector3(960, 200, 0), clip.position);
        Assert.False(snap.isPlaying);
        // Each drop on the book lays a copy in placed at the next slot point (P2 for the second)
        // without a collider, and the source clip goes back home.
        World.Input("drag " + game + "/Stage0/Clip " + game + "/Stage0/Book");
        World.Input("drag " + game + "/Stage0/Clip " + game + "/Stage0/Book");
        Assert.Equal(2, placed.childCount);
        Assert.Equal(World.Find(game + "/Stage0/Slots/Clip/P2").transform.position, placed.GetChild(1).position);
        Assert.Null(placed.GetChild(1).GetComponent<Collider>());
        Assert.Equal(new Vector3(960, 200, 0), clip.position);
        Assert.True(snap.isPlaying);

        // The rest are laid by themselves; then the next thing to measure comes up.
        World.Input("click " + game + "/Auto");
        Assert.True(World.Shown(game + "/Stage0/Marks/M4"));
        // A second later four clips are laid and the source clip is hidden; the table shows while
        // the message is still transparent.
        World.Wait(1);
        Assert.Equal(4, placed.childCount);
        Assert.False(clip.gameObject.activeSelf);
        Assert.True(World.Shown(game + "/Table"));
        Assert.Equal(0, World.Find(game + "/Message").GetComponent<CanvasGroup>().alpha);
        // Stage 1 comes up between 1.5 s and 2.5 s later. By then Stage0 and Auto are hidden,
        // placed is emptied, the message is shown and the music plays.
        World.Wait(1.5f);
        Assert.False(World.Shown(game + "/Stage1/Phonograph"));
        World.Wait(1);
        Assert.True(World.Shown(game + "/Stage1/Phonograph"));
        Assert.False(World.Shown(game + "/Stage0") || World.Shown(game + "/Auto"));
        Assert.Equal(0, placed.childCount);
        Assert.Equal(1, World.Find(game + "/Message").GetComponent<CanvasGroup>().alpha);
        Assert.True(World.Find(game + "/Audio/Music").GetComponent<AudioSource>().isPlaying);

        // Three drops on the phonograph's slot lay three copies, the third at P3, after which the
        // Stage1 clip is hidden.
        for (int i = 0; i < 3; i++)
        {
            World.Input("drag " + game + "/Stage1/Clip " + game + "/Stage1/Slot");
        }
        Assert.Equal(3, placed.childCount);
        Assert.Equal(World.Find(game + "/Stage1/Slots/Clip/P3").transform.position, placed.GetChild(2).position);
        Assert.False(World.Shown(game + "/Stage1/Clip"));
    }

    [Fact]
    public void TheExperimentButtonShowsThePanelAndItsTools()
    {
        OpenScience();
        // Button 40 opens panel 90 with tools 95 to 97 and hides the guide.
        World.Input("click " + PathOf(40));
        Assert.True(Visible(90) && Visible(95) && Visible(96) && Visible(97));
        Assert.False(Visible(80));
        ExperimentPanel panel = Target(90).GetComponent<ExperimentPanel>();
        // The panel's title, two-line steps, icon and content are filled in, and each tool item
        // has its name text or background sprite set.
        Assert.Equal("观察植物的根", panel.m_Title.text);
        Assert.Equal("1. 轻轻拔出一棵小草，抖掉泥土。\n2. 用放大镜观察它的根。", panel.m_ConText.text);
        Assert.True(panel.m_Icon.sprite != null && panel.m_Content.gameObject.activeSelf);
        Assert.Equal("放大镜", Target(96).GetComponent<ExpItem>().m_Text.text);
        Assert.True(Target(97).GetComponent<ExpItem>().m_Bg.sprite != null);
    }

    /// <summary>
    /// The car manager's success effect on the given game root; tests turn it off before a run so
    /// that its later state shows only whether that run succeeded.
    /// </summary>
    static GameObject Effect(string game) => World.Find(game).GetComponent<SpecialSienceCarManager>().m_SuccessEffect;

    /// <summary>Drags a part of the car from the tool tray onto a slot of the body.</summary>
    static void Put(string part, string slot)
    {
        // Parts are named in Tools and slots in Body with different casing (Img_axle1 and
        // Img_Axle1), so both names are passed.
        World.Input("drag " + Car + "/Tools/" + part + " " + Car + "/Body/" + slot);
    }

    /// <summary>
    /// Puts every car part in the order the lesson accepts: both axles, four wheels, straw,
    /// balloon, tape and last the rubber, which completes the car.
    /// </summary>
    static void Assemble()
    {
        Put("Img_axle1", "Img_Axle1");
        Put("Img_axle2", "Img_Axle2");
        for (int i = 1; i <= 4; i++)
        {
            Put("Img_carwheel" + i, "Img_CarWheel" + i);
        }
        Put("Img_straw", "Img_Straw");
        Put("Img_balloon", "Img_Ballon");
        Put("Img_tape", "Img_Tape");
        Put("Img_rubber", "Img_Rubber");
    }

    [Fact]
    public void TheSpecialLessonDownloadsItsHotfixSetOnceAndShowsItsGame()
    {
        // Uses Open rather than OpenLoaded so the loading panel can be caught while the bundle
        // downloads.
        Open(801);
        Assert.True(World.Until(() => World.Shown(Loading)));
        Text download = World.Find(Loading).GetComponent<LoadingPanel>().DownLoad;
        Assert.True(World.Until(() => World.Loaded()));
        Assert.Equal("下载中 8K/8K", download.text);
        Assert.False(World.Shown(Home));
        Assert.Equal("请把两根车轴安装到车身上", World.Text(Car + "/Tips"));
        // The car bundle and its hotfix json are saved under the persistent Books/science folder,
        // and a science-wide hotfix list goes under Hotfix.
        string books = World.Persistent("Books/science");
        Assert.Equal(8889, new FileInfo(books + "/AssetBundles/car.unity3d").Length);
        Assert.Contains("\"kpoint\":\"car\"", File.ReadAllText(books + "/Hotfix/vhotfix_car.json"));
        Assert.True(File.Exists(World.Persistent("Hotfix/vhotfix_science_all.json")));

        // Opened again, nothing is downloaded and the game comes from the saved bundle.
        World.Input("click " + Window + "/Top/Quit");
        Assert.True(World.Until(() => World.Shown(Home)));
        Assert.False(World.Shown(Car));
        World.OpenKnowledgePoint(801);
        Assert.True(World.Until(() => World.Loaded()));
        Assert.True(World.Shown(Car));
        // The log holds exactly one download line for car.unity3d, so the second open used the
        // saved file.
        Assert.Single(Regex.Matches(World.Log.ToString(), "url--.*car.unity3d"));
    }

    [Fact]
    public void TheCarIsBuiltPartByPartInItsOrderAndRestartsFromTheTray()
    {
        OpenLoaded(801);
        // A wheel before the axles is refused and stays loose under the car root, while the axle
        // is parented into its slot Img_Axle1.
        Put("Img_carwheel1", "Img_CarWheel1");
        Put("Img_axle1", "Img_Axle1");
        Assert.Equal(Car + "/Body/Img_Axle1/Img_axle1", Device.PathOf(World.Find("Img_axle1")));
        Assert.Equal(Car, Device.PathOf(World.Find("Img_carwheel1").transform.parent.gameObject));
        // The refused wheel's slot still takes raycasts, so the wheel can be tried again.
        Assert.True(World.Find(Car + "/Body/Img_CarWheel1").GetComponent<SpecialSienceUISolt>().isRaycast);
        // An axle on a wheel slot is refused as well, and the tip still asks for the axles.
        Put("Img_axle2", "Img_CarWheel2");
        Assert.Equal("请把两根车轴安装到车身上", World.Text(Car + "/Tips"));
        // A refused part lies loose under the car root, so it is dragged from there rather than
        // from Tools.
        World.Input("drag " + Car + "/Img_axle2 " + Car + "/Body/Img_Axle2");
        // With both axles in, the tip moves on to the wheel step; each finished step changes Tips.
        Assert.Equal("请给车轴装上四个车轮", World.Text(Car + "/Tips"));
        World.Input("drag " + Car + "/Img_carwheel1 " + Car + "/Body/Img_CarWheel1");
        for (int i = 2; i <= 4; i++)
        {
            Put("Img_carwheel" + i, "Img_CarWheel" + i);
        }
        Assert.Equal("请把吸管安装到车身上", World.Text(Car + "/Tips"));
        // Tape before the straw and balloon is refused, and its slot stays open.
        Put("Img_tape", "Img_Tape");
        Assert.True(World.Find(Car + "/Body/Img_Tape").GetComponent<SpecialSienceUISolt>().isRaycast);
        Put("Img_straw", "Img_Straw");
        Put("Img_balloon", "Img_Ballon");
        Assert.Equal("请用胶带把气球和吸管粘牢", World.Text(Car + "/Tips"));
        // After 1.1 s the tape slot's first child has shrunk to zero scale, and the run view is
        // still hidden until the rubber is in.
        World.Input("drag " + Car + "/Img_tape " + Car + "/Body/Img_Tape");
        World.Wait(1.1f);
        Assert.Equal(Vector3.zero, World.Find(Car + "/Body/Img_Tape").transform.GetChild(0).localScale);
        Assert.False(World.Shown(Car + "/CarRun"));
        // The rubber completes the car: final tip, success effect and run view.
        Put("Img_rubber", "Img_Rubber");
        Assert.Equal("小车组装完成！", World.Text(Car + "/Tips"));
        Assert.True(World.Shown(Car + "/SuccessEffect") && World.Shown(Car + "/CarRun"));

        // Restart hides the effect and run view, clears the tip and puts all 10 parts (2 axles, 4
        // wheels, straw, balloon, tape, rubber) back in Tools at scale one.
        World.Input("click " + Car + "/Restart");
        Assert.False(World.Shown(Car + "/SuccessEffect") || World.Shown(Car + "/CarRun"));
        Assert.Equal("", World.Text(Car + "/Tips"));
        Assert.Equal(10, World.Find(Car + "/Tools").transform.childCount);
        Assert.Equal(Vector3.one, World.Find(Car + "/Tools/Img_tape").transform.localScale);
        // After the restart axle 1 is taken by the second axle slot, so either axle fits either
        // axle slot.
        Put("Img_axle1", "Img_Axle2");
        Assert.Equal(Car + "/Body/Img_Axle2/Img_axle1", Device.PathOf(World.Find("Img_axle1")));
    }

    [Fact]
    public void TheWoundCarRollsFarEnoughOnlyWithEnoughTurns()
    {
        OpenLoaded(801);
        Assemble();
        // After 3.5 s the run view's wind tip is at full scale.
        World.Wait(3.5f);
        Assert.Equal(Vector3.one, World.Find(Car + "/CarRun/WindTips").transform.localScale);
        Transform car = World.Find(Car + "/CarRun/TestCar").transform;
        SpecialScienceDragRubber rubber = World.Find(Car + "/CarRun/Rubber").GetComponent<SpecialScienceDragRubber>();
        // The effect is switched off after assembly so its state after the run reflects only the
        // run.
        Effect(Car).SetActive(false);

        // Dragging the rubber to the Turns2 mark winds it 2 turns; the turn label then reads 0 and
        // the turn tip is hidden.
        World.Input("drag " + Car + "/CarRun/Rubber " + Car + "/CarRun/Rubber/Turns2");
        Assert.Equal(2, rubber.NumberOfTurns);
        Assert.Equal("0圈", rubber.m_TxtTurnValue.text);
        Assert.False(rubber.m_TranTurnTips.gameObject.activeSelf);
        // After 1.6 s two turns carry the car to about x = -211, which is not far enough for the
        // effect.
        World.Wait(1.6f);
        Assert.Equal(-211, car.localPosition.x, 0);
        Assert.False(Effect(Car).activeSelf);
        Assert.False(World.Shown(Car + "/CarRun/TestCar/WheelUp/Turn1"));
        // Away from its start the car can't be wound again.
        World.Input("drag " + Car + "/CarRun/Rubber " + Car + "/CarRun/Rubber/Turns6");
        Assert.Equal(2, rubber.NumberOfTurns);

        // A fresh open and assembly puts the car back at its start.
        OpenLoaded(801);
        Assemble();
        car = World.Find(Car + "/CarRun/TestCar").transform;
        Effect(Car).SetActive(false);
        // Six turns carry it to about x = 382 and turn the success effect on.
        World.Input("drag " + Car + "/CarRun/Rubber " + Car + "/CarRun/Rubber/Turns6");
        World.Wait(1.6f);
        Assert.Equal(382, car.localPosition.x, 0);
        Assert.True(Effect(Car).activeSelf);
    }

    [Fact]
    public void TheEngineTakesAxlesThenAWheelThenTheTapeAndTheToolWindowTakesPartsBack()
    {
        OpenLoaded(802);
        string tool = EngineGame + "/Tool_Window";
        // A wheel before the axles is refused: the tip still asks for axles, the wheel counter
        // reads 0 and the wheel lies loose under the game root.
        World.Input("drag " + tool + "/Img_carwheel " + EngineGame + "/Body/Img_CarWheel");
        Assert.Equal("请把两根车轴安装到车身上", World.Text(EngineGame + "/Tips"));
        Assert.Equal("0", World.Text(tool + "/WheelNum"));
        Assert.Equal(EngineGame, Device.PathOf(World.Find("Img_carwheel").transform.parent.gameObject));
        // Dropped on the tool window, the wheel goes back inside and the counter returns to 1.
        World.Input("drag " + EngineGame + "/Img_carwheel " + tool);
        Assert.Equal(tool + "/Img_carwheel", Device.PathOf(World.Find("Img_carwheel")));
        Assert.Equal("1", World.Text(tool + "/WheelNum"));

        // Two axles take the axle count to 0 and move the tip to the wheel step.
        World.Input("drag " + tool + "/Img_axle1 " + EngineGame + "/Body/Img_Axle1");
        World.Input("drag " + tool + "/Img_axle2 " + EngineGame + "/Body/Img_Axle2");
        Assert.Equal("0", World.Text(tool + "/AxleNum"));
        Assert.Equal("请给车轴装上车轮", World.Text(EngineGame + "/Tips"));
        // Tape before the wheel is refused, its slot keeps taking raycasts, and the tape is
        // dragged back to the window.
        World.Input("drag " + tool + "/Img_tape " + EngineGame + "/Body/Img_Tape");
        Assert.True(World.Find(EngineGame + "/Body/Img_Tape").GetComponent<SpecialSienceUISolt0308>().isRaycast);
        World.Input("drag " + EngineGame + "/Img_tape " + tool);
        World.Input("drag " + tool + "/Img_carwheel " + EngineGame + "/Body/Img_CarWheel");
        Assert.Equal("请用胶带把零件粘牢", World.Text(EngineGame + "/Tips"));

        // The tape completes the engine: its count goes to 0, the final tip and effect follow
        // within 0.6 s, and the engine appears a second later.
        World.Input("drag " + tool + "/Img_tape " + EngineGame + "/Body/Img_Tape");
        Assert.Equal("0", World.Text(tool + "/TapeNum"));
        Assert.False(World.Shown(EngineGame + "/SuccessEffect"));
        World.Wait(0.6f);
        Assert.Equal("组装完成！", World.Text(EngineGame + "/Tips"));
        Assert.True(World.Shown(EngineGame + "/SuccessEffect"));
        Assert.False(World.Shown(EngineGame + "/Engine"));
        World.Wait(1);
        Assert.True(World.Shown(EngineGame + "/Engine"));
        Assert.Equal(new Vector2(355, 30), ((RectTransform)World.Find("Img_tape").transform).sizeDelta);
    }
}
