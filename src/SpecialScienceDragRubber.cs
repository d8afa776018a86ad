/*
 * Turns a drag into a count of rubber-band turns, from 0 to 6, on a test car, then moves the car
 * along x by a distance derived from that count. While dragging, the distance from the base
 * class's offsetPos is capped at 100, divided by 16.6 and truncated. The result updates the turn
 * label and shows that many images in both wheel rows. On drag end a DOTween moves the car while a
 * coroutine hides the turn images one pair every 0.2 seconds. If the car ends at least 297 units
 * from its pointer-down position, the car manager plays its success effect. Both drag handlers act
 * only while the car sits exactly at local x -357.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class SpecialScienceDragRubber : SpecialScienceDragGameBase
{
    /// <summary>
    /// The car's local position at pointer down. The completion check measures travel against it.
    /// </summary>
    private Vector2 m_CarStartPos;
    //小车
    public Transform m_TestCarTrans;
    //距离边界值
    [Range(100,500)]
    public float distanceBoundary;//距离边界值
    /// <summary>
    /// Kept between 0 and 6 by OnDrag. Both the wheel images and the tween distance read it.
    /// </summary>
    public int NumberOfTurns;//转动圈数
    private float _numberOfTurns;//转动圈数缺省值
    public Image m_specialScienceMoveCarImg;
    private bool isSlideToLeft;
    private CanvasGroup canvasGroup;
    public Transform m_TranTurnTips;
    public Text m_TxtTurnValue;

    //汽车轮胎绕线情况
    public Transform m_RubberBelowTurn;
    public Transform m_RubberUpTurn;
    private Image[] m_ImgRubberBelow;
    private Image[] m_ImgRubberUp;

    //提示文本
    public Transform m_TxtTips;
    
    void Start()
    {
        m_TranTurnTips.gameObject.SetActive(false);
        canvasGroup = GetComponent<CanvasGroup>();
        // Both arrays are sized from m_RubberBelowTurn's child count and filled by the same index,
        // so the two rows pair up child by child. ShowRubberTurnAtCarWheel needs at least six
        // children in each row.
        m_ImgRubberUp = new Image[m_RubberBelowTurn.childCount];
        m_ImgRubberBelow = new Image[m_RubberBelowTurn.childCount];
        for (int i = 0; i < m_RubberBelowTurn.childCount; i++)
        {
            m_ImgRubberUp[i] = m_RubberUpTurn.GetChild(i).GetComponent<Image>();
            m_ImgRubberBelow[i] = m_RubberBelowTurn.GetChild(i).GetComponent<Image>();
        }
    }
    private void OnEnable()
    {
        // Runs again on every enable, so the tip scales in 3 seconds after each activation.
        StartCoroutine(DownTimeCountPlay());
    }
    IEnumerator DownTimeCountPlay()
    {
        //提示棕色轮胎绕线
        yield return new WaitForSeconds(3f);
            m_TxtTips.DOScale(1, 0.5f);
    }

    #region 父类方法回调
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        // The comparison is exact. Once the car has moved away from -357, drags change nothing
        // until it is put back there.
        if (m_TestCarTrans.localPosition.x != -357)
        {
            return;
        }
        Vector3 currentDragPos = eventData.position - (Vector2)transform.position;
        //计算初始点和滑动点之间的距离
        dragDistance = Vector2.Distance(offsetPos, currentDragPos) > 100 ? 100 : Vector2.Distance(offsetPos, currentDragPos);

        // In both branches the count follows the capped distance only while the pointer is at or
        // left of offsetPos.x. A zero x delta leaves the count unchanged.
        if (touchDeltaPosition.x < 0)
        {
            if (offsetPos.x >= currentDragPos.x)
            {
                if (NumberOfTurns <= 6 && NumberOfTurns >= 0)
                {
                    // Example: a 250-unit drag is capped to 100, and 100 / 16.6 ≈ 6.02, which is
                    // clamped to 6. A 50-unit drag gives 3.01, truncated to 3.
                    _numberOfTurns = dragDistance / 16.6f;
                    if (offsetPos.x >= currentDragPos.x)
                    {
                        if (_numberOfTurns >= 6)
                        {
                            NumberOfTurns = 6;
                        }
                        else if (_numberOfTurns < 0)
                        {
                            NumberOfTurns = 0;
                        }
                        else
                        {
                            NumberOfTurns = (int)_numberOfTurns;
                        }
                    }
                }
            }



        }
        else if (touchDeltaPosition.x > 0)
        {
            if (NumberOfTurns <= 6 && NumberOfTurns >= 0)
            {
                _numberOfTurns = dragDistance / 16.6f;
                if (offsetPos.x >= currentDragPos.x)
                {
                    if (_numberOfTurns < 0)
                    {
                        NumberOfTurns = 0;
                    }
                    else
                    {
                        NumberOfTurns = (int)_numberOfTurns;
                    }
                }
            }
        }
        ShowRubberTurnAtCarWheel(NumberOfTurns);
        m_TxtTurnValue.text = NumberOfTurns + "圈";
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // Records where the car starts, so OnEndDrag can measure how far it travelled.
        m_CarStartPos = m_TestCarTrans.localPosition;
        m_TranTurnTips.gameObject.SetActive(true);
    }

    //位移距离边界值
    private float limitValue = 562;
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (m_TestCarTrans.localPosition.x != -357)
        {
            return;
        }
        // Raycasts stay off on this group and the car image until the tween's OnComplete turns
        // them back on, so no new drag can start while the car moves.
        canvasGroup.blocksRaycasts = false;
        m_specialScienceMoveCarImg.raycastTarget = false;
        m_TranTurnTips.gameObject.SetActive(false);
        float a = 1.5f;
        float x = 1f / 3f;

        distanceBoundary = 180;
        m_TxtTurnValue.text = 0 + "圈";
        // With distanceBoundary 180 and limitValue 562: targetAccele = 2 × (357 + 562 − 180) /
        // 1.5² = 1478 / 2.25 ≈ 656.9.
        float targetAccele = 2 * (Mathf.Abs(-357) + limitValue - distanceBoundary) / (a * a);
        // For 3 turns, (3 × 1/3)² = 1, so localPosX ≈ −357 + 656.9 / 2 ≈ −28.6. For 6 turns the
        // raw result is ≈ 956.8, which is clamped to 562 − 180 = 382.
        float localPosX = m_TestCarTrans.localPosition.x + targetAccele * (NumberOfTurns * x) * (NumberOfTurns * x) / 2;
        if (localPosX >= limitValue - distanceBoundary)
        {
            localPosX = limitValue - distanceBoundary;
        }

        //根据轮胎转动一圈小车移动的距离计算运动时间
        float distance = localPosX + Mathf.Abs(m_TestCarTrans.localPosition.x);
        float time1 = Mathf.Sqrt(2 * distance / targetAccele);
        StartCoroutine(InTurn());
        m_TestCarTrans.DOLocalMoveX(localPosX, time1).SetEase(Ease.OutCubic).OnComplete(delegate ()
        {
        // Success needs at least 297 units of travel. Three turns travel ≈ 328.4 and pass. Two
        // turns only reach ≈ −211, a travel of about 146, and fail.
        float value = Mathf.Abs(m_CarStartPos.x - m_TestCarTrans.localPosition.x);
            if (value >= 297)
            {
                VLog.LogError("完成--" + value);
                SpecialSienceCarManager.instance.SuccessEffect();
            }
            canvasGroup.blocksRaycasts = true;
            m_specialScienceMoveCarImg.raycastTarget = true;
        });
    }
    #endregion

    #region 小车轮胎棕色蓝色绕线显示
    /// <summary>
    /// Shows images 0 to number−1 in both rows and hides the rest. A value of 0 hides all; any
    /// value above 6 shows all six.
    /// </summary>
    public void ShowRubberTurnAtCarWheel(int number)
    {
        for (int i = 0; i < 6; i++)
        {
            if (i <= number -1)
            {
                m_ImgRubberBelow[i].gameObject.SetActive(true);
                m_ImgRubberUp[i].gameObject.SetActive(true);
            }
            else
            {
                m_ImgRubberBelow[i].gameObject.SetActive(false);
                m_ImgRubberUp[i].gameObject.SetActive(false);
            }
        }
    }

  
    /// <summary>
    /// Shared with InTurn. The loop exit resets it to 0.
    /// </summary>
    int count = 0;
    IEnumerator InTurn()
    {
        // Hides one pair every 0.2 s, starting at index 0. With NumberOfTurns at 0 the loop still
        // waits one 0.2 s step before it ends.
        do
        {
            if(count <= NumberOfTurns - 1)
            {
                m_ImgRubberBelow[count].gameObject.SetActive(false);
                m_ImgRubberUp[count].gameObject.SetActive(false);
                count++;
                VLog.LogError("count--" + count);
            }
            yield return new WaitForSeconds(0.2f);
        } while (count <= NumberOfTurns - 1);
        count = 0;
    }


    #endregion
}
