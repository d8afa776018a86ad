/*
 * Runs a swipeable multi-page guide on a horizontal scrollbar: pages map to evenly spaced
 * scrollbar values, a press records where the drag began, and the release turns the drag direction
 * into a one-page step clamped to the page range, which Update then eases towards. The dots show
 * the current page, and the start button appears only on endPage. At start it also reads the saved
 * open count, closes the guide at once when the count is 1 or more, and then records the guide as
 * seen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIStartGuide : BasePanel, IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// 引用的组件
    /// </summary>
    public Scrollbar m_Scrollbar;
    public ScrollRect m_ScrollRect;
    /// <summary>
    /// 目标值
    /// </summary>
    private float mTargetValue;
    /// <summary>
    /// 父节点
    /// </summary>
    public GameObject m_Parent_Content;
    public GameObject m_GrandParent;
    public Transform m_DotParent;
    /// <summary>
    /// One dot image per child of m_DotParent, in child order; dot i-1 marks page i.
    /// </summary>
    private Image[] m_Dot;

    /// <summary>
    /// 是否需要移动的标志
    /// </summary>
    private bool mNeedMove;
    /// <summary>
    /// 移动速度
    /// </summary>
    private const float MOVE_SPEED = 1f;
    /// <summary>
    /// 移动时间
    /// </summary>
    private const float SMOOTH_TIME = 0.2f;
    /// <summary>
    /// 计时器
    /// </summary>
    private float mMoveSpeed;

    /// <summary>
    /// 当前页
    /// </summary>
    public float currentPage;

    /// <summary>
    /// 总页数
    /// </summary>
    public float countPage;

    /// <summary>
    /// 最后一页
    /// </summary>
    public float endPage;

	/// <summary>
	/// Backward swipes step down only while currentPage is at least this value; below it the page
	/// snaps here.
	/// </summary>
	public float startPage =1;
    /// <summary>
    /// 记录上一次滑动杆
    /// </summary>
    float downScorllBarValue;

    public GameObject btnStart;

    void Start()
    {
        OpenCount();
        btnStart.SetActive(false);
        m_Dot = new Image[m_DotParent.childCount];
        for (int i = 0; i < m_Dot.Length; i++)
        {
            m_Dot[i] = m_DotParent.GetChild(i).GetComponent<Image>();
        }
        // Each page cell is sized to the viewport, and the content is countPage viewports wide, so
        // one page fills the view.
        float _width = m_GrandParent.transform.GetComponent<RectTransform>().rect.width;
        float _height = m_GrandParent.transform.GetComponent<RectTransform>().rect.height;
        m_Parent_Content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(_width * countPage, m_Parent_Content.transform.GetComponent<RectTransform>().sizeDelta.y);
        m_Parent_Content.transform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(_width, _height);

        // Page p sits at scrollbar value (p-1)/(countPage-1): with 4 pages, page 1 is 0, page 2
        // about 0.333 and page 4 is 1, so countPage must exceed 1.
        m_Scrollbar.value = (1 / (countPage - 1)) * (currentPage - 1);
    }

    public void OnPointerDown()
    {
        //停止移动层
        mNeedMove = false;
        // Remembers where the scrollbar was, so the release can tell the drag direction.
        downScorllBarValue = m_Scrollbar.value;
    }

    public void OnPointerUp()
    {
        //第一张和最后一张
        if ((m_Scrollbar.value - downScorllBarValue) < -0.00001)
        {
            // With startPage 1, page 1 steps to 0 and is clamped back to 1, so a swipe before the
            // first page stays there; the snap branch runs only when the page is already below
            // startPage.
            if (currentPage >= startPage)
            {
                currentPage--;
                if (currentPage >= countPage)
                {
                    currentPage = countPage;
                }

                if (currentPage <= 1)
                {
                    currentPage = 1;
                }
                mNeedMove = true;
            }
            else
            {
                currentPage = startPage;
                m_Scrollbar.value = (1 / (countPage - 1)) * (startPage - 1);
            }

        }
        else if ((m_Scrollbar.value - downScorllBarValue) > 0.000001)
        {
            // Likewise, with endPage 4 and 4 pages, page 4 steps to 5 and is clamped to 4.
            if (currentPage <= endPage)
            {
                currentPage++;
                if (currentPage >= countPage)
                {
                    currentPage = countPage;
                }

                if (currentPage <= 1)
                {
                    currentPage = 1;
                }
                mNeedMove = true;
            }
            else
            {
                currentPage = endPage;
                m_Scrollbar.value = (1 / (countPage - 1)) * (endPage - 1);
            }
        }
        else
        {
            mTargetValue = (1 / (countPage - 1)) * (currentPage - 1);
            mNeedMove = true;

        }


        // Dots are counted from 1 against currentPage: the current one turns blue and the rest
        // grey.
        for (int i = 1; i <= m_Dot.Length; i++)
        {
            if (i != (int)currentPage)
            {
                m_Dot[i - 1].color = new Color(0.8207547f, 0.8207547f, 0.8207547f);
            }
            else
            {
                m_Dot[(int)currentPage - 1].color = new Color(86 / 255f, 122 / 255f, 255 / 255f);
            }
        }

        // The target is recomputed from the final page in every case, and the velocity is zeroed
        // so the ease starts from rest.
        mTargetValue = (1 / (countPage - 1)) * (currentPage - 1);
        mMoveSpeed = 0;
    }

    void Update()
    {
        if (mNeedMove)
        {
            // Within 0.01 of the target the value snaps exactly and movement stops; otherwise
            // SmoothDamp closes the gap over about SMOOTH_TIME seconds.
            if (Mathf.Abs(m_Scrollbar.value - mTargetValue) < 0.01f)
            {
                m_Scrollbar.value = mTargetValue;
                mNeedMove = false;
            }
            else
            {
                //使用interpolation逐渐移动
                m_Scrollbar.value = Mathf.SmoothDamp(m_Scrollbar.value, mTargetValue, ref mMoveSpeed, SMOOTH_TIME);

            }
        }
    }

    /// <summary>
    /// The pointer interface methods forward to the parameterless versions above.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnPointerUp();
        // The start button is shown only when the release leaves the guide on endPage.
        if (currentPage == endPage)
        {
            btnStart.SetActive(true);
            return;

        }
        btnStart.SetActive(false);
    }
    /// <summary>
    /// Hands the check to LoadGUIXML as a callback; a null StrOpenCount counts as "0", and a
    /// non-numeric value makes int.Parse throw.
    /// </summary>
    public void OpenCount()
    {
        Action action = () =>
        {
            // A count of 1 or more means the guide was opened before: "0" on the first launch
            // keeps the guide, while "1" later skips it.
            if (int.Parse(CUserInfoManager.instance.m_UserInfo.StrOpenCount ?? "0") >= 1)
            {
                if (!CGameManager.instance.isH5)
                {
                    // A saved token is checked instead; a refused one opens LoginPlane there.
                    if (string.IsNullOrEmpty(CUserInfoManager.instance.m_UserInfo.m_Token))
                    {
                        MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("LoginPlane", UILAYER.MID);
                    }
                    else
                    {
                        MonoSingleton<StartLoading>.GetInst().CheckUserInfo();
                    }
                }
                MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("GuideScrollView", UILAYER.MID);
            }
            // Stores 1 as the open count whether or not the guide was skipped.
            CXMLInfoManager.instance.UpdateGUIXMLInfo(1.ToString());
        };
        CXMLInfoManager.instance.LoadGUIXML(action);
    }
}
