/*
 * Displays short toast messages and a second knowledge tip, and Update hides both two seconds
 * after the latest call. The masker's raycastTarget decides whether touches behind a visible tip
 * are blocked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CommonTips : MonoSingleton<CommonTips>
{
    [SerializeField] private Image masker;

    [SerializeField] private Text tTips;

    [SerializeField] private Text tTips1;

    [SerializeField] private GameObject goTips;

    [SerializeField] public Text tTip1;

    [SerializeField] public Text tTip2;

    [SerializeField] public GameObject TipGo2;

    private Vector3 defaultPosition;
    private float showTime;

    private void Awake()
    {
        instance = this;
        goTips.SetActive(false);
        TipGo2.SetActive(false);
        // The tip's starting position becomes the default for ShowTips calls that pass no
        // position.
        defaultPosition = goTips.transform.position;
        masker.raycastTarget = false;
    }

    private void Update()
    {
        if (showTime > 0)
        {
            showTime -= Time.deltaTime;
            // Each new call resets the countdown to 2 seconds, so a quick second tip stays up the
            // full time, and the timer hides both tips together.
            if (showTime <= 0)
            {
                goTips.SetActive(false);
                TipGo2.SetActive(false);
                masker.raycastTarget = false;
            }
        }
    }

    public void ShowTips(string tips, bool isModalWindow = true)
    {
        // This overload blocks input by default, unlike the overload that takes a position.
        ShowTips(tips, defaultPosition, isModalWindow);
    }

    public void ShowTips(string tips, Vector3 pos, bool isModalWindow = false)
    {
        goTips.transform.position = pos;
        goTips.SetActive(true);

        tTips.text = tips;
        tTips1.text = tips;
        masker.raycastTarget = isModalWindow;
        showTime = 2.0f;
    }

    public void TipKnowleage(string s)
    {
        masker.raycastTarget = true;
        TipGo2.SetActive(true);
        tTip1.text = s;
        tTip2.text = s;
        showTime = 2.0f;
    }
}
