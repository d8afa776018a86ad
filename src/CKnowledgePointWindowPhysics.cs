/*
 * Drives the physics knowledge-point window: sets the scene's skybox, fog and lighting, wires the
 * step, play, sound and side-panel buttons, and forwards each step change to
 * PhysicsKnowledgeManager before replaying audio. Ids added through AddEventData form a sorted
 * list without repeats, which the previous and next handlers walk with wrap-around. Awake clears
 * that list and records whether the background and nav widget start active; only those objects are
 * later toggled by event 3080, and that listener is removed in OnDestroy under the same condition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class CKnowledgePointWindowPhysics : MonoBehaviour
{
    public Button preBtn;//上一步骤
    public Button nextBtn;//下一步骤
    public Button playBtn;//播放
    public Button soundBtn;//音效
    public Text blackboardText;//黑板文字
    public Image playerBg;
    public GameObject goBg;

    public GameObject goNavWidget;

    bool goBgIsActived;
    bool goNavWidgetIsActived;

    void Awake() {
        ClearEventsForPhysics();
        goBgIsActived = goBg.activeSelf;
        goNavWidgetIsActived = goNavWidget.activeSelf;

        if (goBgIsActived || goNavWidgetIsActived) {
            Singleton<EventMgr>.GetInst().AddEventListener<bool>(3080, ShowQABg);
        }
    }

    void OnDestroy() {
        if (goBgIsActived || goNavWidgetIsActived) {
            Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(3080, ShowQABg);
        }
    }

    void ShowQABg(bool b) {
        if (goBgIsActived) {
            goBg.SetActive(b);
        }

        if (goNavWidgetIsActived) {
            goNavWidget.SetActive(b);
        }
    }

    Vector3 textInitPos = new Vector3(155.7f, 73.7f, 0f);

    void Start()
    {
        // Awake's ClearEventsForPhysics set the index to 0; resetting it to -1 here makes the
        // first NextBtnClick land on index 0.
        curEveIndex = -1;
        InitUIForPhysics();
        preBtn.onClick.AddListener(() =>
        {
            PreBtnClick();
        });
        nextBtn.onClick.AddListener(() =>
        {
            NextBtnClick();
        });
        playBtn.onClick.AddListener(() =>
        {
            PlayBtnClick();
        });
        soundBtn.onClick.AddListener(() =>
        {
            SoundBtnClick();
        });

        BRBtn.onClick.AddListener(() =>
        {
            BRBtnClick();
        });
    }

    private void AddKnowleageWindow()
    {
        GameObject window = Instantiate(Resources.Load("UI/KnowleageWindow") as GameObject, this.transform);
        window.name = "KnowleageWindow";
    }

    private void InitUIForPhysics()
    {
        RenderSettings.skybox = Resources.Load("Skys/SkyPhysics") as Material;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(139f / 255f, 170f / 255f, 214f / 255f, 255f / 255f);
        QualitySettings.pixelLightCount = 50;
        RenderSettings.ambientIntensity = 0.23f;
    }

    List<int> sortIdList = new List<int>();
    public int curEveIndex = -1;
    public int lastIndex = -1;
    /// <summary>
    /// Advances with wrap-around: with three ids, index 2 becomes 3 and wraps to 0. With an empty
    /// list, -1 becomes 0 and wraps to 0 again, since 0 &gt;= 0.
    /// </summary>
    public void NextBtnClick()
    {
        lastIndex = curEveIndex;
        curEveIndex += 1;
        if (curEveIndex >= sortIdList.Count)
        {
            curEveIndex = 0;
        }

        PhysicsKnowledgeManager.instance.PlayNextBtnClick();

        SoundBtnClick();
    }

    public void PreBtnClick()
    {
        // Steps back with wrap-around: index 0 becomes -1 and jumps to Count - 1, so with three
        // ids it lands on 2; with an empty list it ends at -1.
        curEveIndex -= 1;
        if (curEveIndex < 0)
        {
            curEveIndex = sortIdList.Count - 1;
        }

        PhysicsKnowledgeManager.instance.PlayPreBtnClick();

        SoundBtnClick();
    }




    public void PlayBtnClick()
    {
        PhysicsKnowledgeManager.instance.PlayBtnClick();
    }





    /// <summary>
    /// Id 0 is ignored and repeats are skipped, then the list is re-sorted ascending; adding 5, 2
    /// and 5 leaves [2, 5].
    /// </summary>
    public void AddEventData(int id)
    {
        if (id != 0)
        {
            if (!CheckIdIsHave(id))
                sortIdList.Add(id);
        }
        sortIdList.Sort();//用list排序
    }

    bool CheckIdIsHave(int id)
    {
        for (int i = 0; i < sortIdList.Count; i++)
        {
            if (sortIdList[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    public void ClearEventsForPhysics()
    {
        curEveIndex = 0;
        if(sortIdList != null)
        {
            if(sortIdList.Count > 0)
            {
                sortIdList.Clear();
            }
        }
    }

    /// <summary>
    /// The shared player background stays visible while either the play button or the step buttons
    /// are shown, and is hidden only when both are off.
    /// </summary>
    public void SetPlayBtnActive(bool b)
    {
        if (playBtn.gameObject.activeSelf != b)
        {
            playBtn.gameObject.SetActive(b);
        }
        if (b)
        {
            if (!playerBg.gameObject.activeSelf)
            {
                playerBg.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!nextBtn.gameObject.activeSelf)
            {
                playerBg.gameObject.SetActive(false);
            }
        }
    }

    private int nBRBtn;
    public Button BRBtn;
    public NavWidgetPhysics navWidgetPhysics;
    /// <summary>
    /// Alternates the right widget: the first click passes 0 and places it at its shown position,
    /// the next passes 1 and returns it to its initial offset.
    /// </summary>
    public void BRBtnClick()
    {
        if (nBRBtn == 0)
        {
            navWidgetPhysics.HandleRight_(nBRBtn);
            nBRBtn = 1;
        }
        else
        {
            navWidgetPhysics.HandleRight_(nBRBtn);
            nBRBtn = 0;
        }
    }


    public void SetBlackBoardText(string str)
    {
        // The prefix is rich text with zero alpha, so four invisible dashes indent the first line;
        // the label is then moved back to its fixed start position.
        blackboardText.text = "<color=#FFFFFF00>----</color>" + str;
        blackboardText.transform.localPosition = textInitPos;
        if (gameObject.transform.Find("NavWidget"))
        {
            if (gameObject.transform.Find("NavWidget").GetComponent<NavWidgetPhysics>() != null)
            {
                gameObject.transform.Find("NavWidget").GetComponent<NavWidgetPhysics>().HandleRight(0, new Vector3(-50f, 0f, 0f), new Vector2(Screen.width - 20f, 100f));
            }
        }
    }

    /// <summary>
    /// Mirrors SetPlayBtnActive: hiding the step buttons hides the background only if the play
    /// button is also hidden.
    /// </summary>
    public void SetLeftAndRightActive(bool isB)
    {
        nextBtn.gameObject.SetActive(isB);
        preBtn.gameObject.SetActive(isB);

        if (isB)
        {
            if (!playerBg.gameObject.activeSelf)
            {
                playerBg.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!playBtn.gameObject.activeSelf)
            {
                playerBg.gameObject.SetActive(false);
            }
        }
    }

    public void SoundBtnClick()
    {
        PhysicsKnowledgeManager.instance.PlayAudioBySoundBtn();
    }
}
