/*
 * Chapter tab: Awake caches its Image, Text and Button, and InitChapterTitle shows the chapter
 * name and makes a click scroll both assigned SRectPage views to this chapter's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterTitle : MonoBehaviour
{
    private Text Txt_Title;
    private Button btnClick;
    private Image image;
    public SRectPage rectPage1;
    public SRectPage rectPage2;

    private void Awake()
    {
        image = image ?? GetComponent<Image>();
        Txt_Title = Txt_Title ?? GetComponentInChildren<Text>();
        btnClick = btnClick ?? GetComponent<Button>();
    }

    public void InitChapterTitle(ChapterInfo info, int index = -1)
    {
        // Titles are reused from a pool, so old listeners are removed; otherwise one click would
        // scroll to every index this title ever had.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(() =>
        {
            rectPage1.ScrollToPage(index);
            rectPage2.ScrollToPage(index);
        });
        Txt_Title.text = info.Name;
    }

    public void SetSprite(Sprite s)
    {
        if (image.sprite == s)
        {
            return;
        }
        image.sprite = s;
    }
}
