/*
 * Fills a content panel from ExpanelInfo. The title is set directly and the icon comes from
 * Resources. The content image is downloaded and shown at its native size when it arrives. Text
 * with a literal backslash-n is turned into line breaks, and the text is hidden when empty. The
 * scrollbar is reset on setup and on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExperimentPanel : MonoBehaviour,IOcInterface
{
    public Image m_Icon;
    public Text m_Title;
    public Image m_Content;
    [SerializeField]
    private ExpanelInfo m_ExpanelInfo;
    public Text m_ConText;
    public Scrollbar scrollView;

    public void InitExperimentPanel(ExpanelInfo info)
    {
        m_ExpanelInfo = info;
        m_Title.text = m_ExpanelInfo.m_sTitle;
        // The icon path is relative to the "K/Experiment/" folder under Resources.
        m_Icon.sprite = (Sprite)Resources.Load("K/Experiment/"+m_ExpanelInfo.m_sIconPath, typeof(Sprite));
        NetworkMgr.GetInst().GetSprite(m_ExpanelInfo.m_sContentImageUrl, (isSuccess, msg, s) =>
        {
            m_Content.sprite = s;
            m_Content.SetNativeSize();
            m_Content.gameObject.SetActive(true);
        });
        m_ConText.text = info.m_sContentText;
        // Turns the two characters backslash and n stored in the data into real line breaks.
        m_ConText.text = m_ConText.text.Replace("\\n", "\n");
        m_ConText.gameObject.SetActive(info.m_sContentText.Length > 0);
        //默认将界面拉至顶端
        scrollView.value = 1;
    }

    public void OcResponse(bool isOc)
    {
        //点击关闭，将界面拉至顶端，保证之后打开的运动标签类的滚动组件功能正常
        this.GetComponent<ExperimentPanel>().scrollView.value = 1f;
        this.gameObject.SetActive(isOc);
    }
}
