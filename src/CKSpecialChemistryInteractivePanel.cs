/*
 * Runs the interactive 3D experiment: the model's items are collected once, dragged or clicked
 * through Update, and advanced through the configured stateLists, each stage naming the item types
 * to activate. Other code drives it through EventMgr events registered in Start, which switch
 * items, play animations, and show tips, delayed labels and arrows. An animation started with
 * nextState true advances to the next stage once it stops playing, and running past the last stage
 * shows the finish tip. OnActive(true) resets every item and restarts at the first stage with the
 * "Start" animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChemistryState
{
    /// <summary>
    /// Item types to activate together when this stage starts.
    /// </summary>
    public List<eChemistryItemType> States;
}

public class CKSpecialChemistryInteractivePanel : MonoBehaviour
{
    public Camera m_ModelCamera;
    public Vector3 m_ModelCameraPos;
    public Animation m_ExperiAnim;
    public GameObject m_TipRoot;
    public Text m_TipText;

    public Vector2 m_ArrowOffsetPos = new Vector2(-50, -50);
    public GameObject m_LabelRoot;
    public Text m_LabelText;
    public GameObject m_ModelRoot;

    public GameObject m_ArrowRoot;
    public Image[] m_ArrowImages;
    public RectTransform m_CavasRectTransform;

    public Camera m_UICamera;

    public GameObject m_FinishTip;

    public GameObject m_StartTip;

    public GameObject[] m_ModelStartHides;

    /// <summary>
    /// 各个阶段状态
    /// </summary>
    public List<ChemistryState> stateLists;

    private CKChemistryBaseItem[] allBaseItems;
    private bool isDrag;
    private RaycastHit raycastHit;
    private CKChemistryBaseItem baseItem;
    private Vector3 offset;
    private Vector3 screenSpace;
    private bool isPlayingAnim;
    /// <summary>
    /// 是否激活下一个状态
    /// </summary>
    private bool isActiveNextState;
    /// <summary>
    /// 动画播放完之后的动作
    /// </summary>
    private System.Action playFinishAction;
    private string m_LabelStr;

    public bool IsDrag { get { return isDrag; } }

    /// <summary>
    /// -1 means no stage has been entered; ActiveState treats it as stage 0.
    /// </summary>
    private int currentStateIdx = -1;

    /// <summary>
    /// Gates Update, NextState, PlayAnimation and ShowTip, so those ignore input and events while
    /// the panel is off.
    /// </summary>
    private bool isPanelActive;
    void Awake()
    {
        // Passing true includes inactive children, so items that start hidden are still found; the
        // array is fixed from here on.
        allBaseItems = m_ModelRoot.GetComponentsInChildren<CKChemistryBaseItem>(true);
        m_ModelRoot.SetActive(false);
    }

    void Start()
    {
        // Each listener pairs with a removal in OnDestroy using the same id and type arguments.
        Singleton<EventMgr>.GetInst().AddEventListener<eChemistryItemType, eChemistryItemType>(6022, NextState);
        Singleton<EventMgr>.GetInst().AddEventListener<string, bool, System.Action>(6021, PlayAnimation);
        Singleton<EventMgr>.GetInst().AddEventListener<string, bool>(6024, ShowTip);
        Singleton<EventMgr>.GetInst().AddEventListener<string, bool, float>(6025, ShowLabel);
        Singleton<EventMgr>.GetInst().AddEventListener<bool, int, Vector3>(6026, ShowArrow);
    }

    void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<eChemistryItemType, eChemistryItemType>(6022, NextState);
        Singleton<EventMgr>.GetInst().RemoveEventListener<string, bool, System.Action>(6021, PlayAnimation);
        Singleton<EventMgr>.GetInst().RemoveEventListener<string, bool>(6024, ShowTip);
        Singleton<EventMgr>.GetInst().RemoveEventListener<string, bool, float>(6025, ShowLabel);
        Singleton<EventMgr>.GetInst().RemoveEventListener<bool, int, Vector3>(6026, ShowArrow);
        playFinishAction = null;
    }

    public void Init()
    {
        isPanelActive = false;
        this.gameObject.SetActive(false);
    }

    public void OnActive(bool isActive)
    {
        isPanelActive = isActive;
        this.gameObject.SetActive(isActive);
        m_ModelRoot.SetActive(isActive);
        // Stopping the animation and clearing the callback and any pending label first keeps
        // anything from a previous run from finishing into the new one.
        m_ExperiAnim.Stop();
        playFinishAction = null;
        ShowTip(null, false);
        ShowLabel(null, false, 0);
        ShowArrow(false, 0, Vector3.zero);
        this.CancelInvoke("_showLabel");
        if (isActive)
        {
            m_ModelCamera.transform.position = m_ModelCameraPos;
            isPlayingAnim = false;
            isActiveNextState = true;
            // With the index at -1 the first stage is activated now, and when the Start animation
            // stops Update raises the index to 0 and activates that same first stage list again.
            currentStateIdx = -1;
            OnResetState();
            ActiveState(currentStateIdx);
            PlayAnimation("Start");
            ShowFinishTip(false);
            ShowStartTip(true);
        }
    }

    /// <summary>
    /// 重置各个状态
    /// </summary>
    private void OnResetState()
    {
        for(int i = 0; i < allBaseItems.Length; i++)
        {
            allBaseItems[i].OnReset();
        }
        for (int i = 0; i < m_ModelStartHides.Length; i++)
        {
            // Objects listed in m_ModelStartHides begin each run hidden.
            m_ModelStartHides[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 激活当前状态
    /// </summary>
    /// <param name="currentStateIdx_"></param>
    private void ActiveState(int currentStateIdx_)
    {
        // For example index 3 with three stages reaches FinishState instead of indexing past the
        // list; index 1 is the second stage, where the start tip is hidden.
        int temp = currentStateIdx_;
        if (currentStateIdx_ == -1) temp = 0;
        if (temp >= stateLists.Count)
        {
            FinishState();
            return;
        }
        if(temp == 1)
        {
            ShowStartTip(false);
        }
        ChemistryState chemistryState = stateLists[temp];
        // Nothing is deactivated here, so items from earlier stages keep their state; every item
        // whose type is listed is activated, including several items sharing one type.
        for(int i = 0; i < allBaseItems.Length; i++)
        {
            for (int j = 0; j < chemistryState.States.Count; j++)
            {
                if (allBaseItems[i].ItemType == chemistryState.States[j])
                {
                    allBaseItems[i].OnActive();
                }
            }
        }
    }

    private void FinishState()
    {
        ShowTip(null,false);
        ShowArrow(false, 0, Vector3.zero);
        ShowFinishTip(true);
    }

    void Update()
    {
        if (!isPanelActive)
            return;
        // Input is read through the model camera, so picks and drag positions are in that camera's
        // world space.
        Ray ray = m_ModelCamera.ScreenPointToRay(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            // The mask is the single bit for the Default layer, so only colliders on that layer
            // can be picked, and a hit on a child collider is resolved to the item on a parent.
            if(Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default")))
            {
                GameObject obj = raycastHit.collider.gameObject;
                baseItem = obj.GetComponent<CKChemistryBaseItem>();
                if (baseItem == null)
                    baseItem = obj.GetComponentInParent<CKChemistryBaseItem>();
                if (baseItem != null && baseItem.CanHandler)
                {
                    isDrag = true;
                    if (baseItem.IsDragTrigger)
                    {
                        baseItem.StartMove();
                        // Measured after StartMove, which may snap the item to a start pose: keeps
                        // the object's depth from the camera and the gap to the cursor's world
                        // point at that depth, so the grabbed point stays under the cursor; e.g.
                        // object at x 2 and cursor point at x 1.5 give an offset of 0.5.
                        screenSpace = m_ModelCamera.WorldToScreenPoint(obj.transform.position);
                        offset = obj.transform.position - m_ModelCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
                    }
                    else
                    {
                        baseItem.StartClick();
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isDrag = false;
            if (baseItem != null)
            {
                if (baseItem.HasFinish)
                {
                    baseItem.HandleFinish();
                }
                else
                {
                    if (baseItem.IsDragTrigger)
                    {
                        baseItem.EndMove();
                    }else
                    {
                        baseItem.EndClick();
                    }
                }
            }
            baseItem = null;
        }

        if (Input.GetMouseButton(0) && isDrag && baseItem.IsDragTrigger)
        {
            if(raycastHit.collider.gameObject != null)
            {
                Vector3 target = m_ModelCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z)) + offset;
                baseItem.transform.position = target;
            }
        }
        if (isPlayingAnim && !m_ExperiAnim.isPlaying)
        {
            isPlayingAnim = false;
            // The flag is read and cleared before the callback, because a callback that starts
            // another animation sets its own flag, which must survive until that animation ends.
            bool advanceState = isActiveNextState;
            isActiveNextState = false;
            if (playFinishAction != null)
            {
                playFinishAction();
            }
            if (advanceState)
            {
                currentStateIdx++;
                ActiveState(currentStateIdx);
            }
        }
    }

    private void NextState(eChemistryItemType deActiveItem, eChemistryItemType activeItem)
    {
        if (!isPanelActive)
            return;
        // Only the first item of each matching type is changed; None on either side skips that
        // side.
        if (deActiveItem != eChemistryItemType.None)
        {
            for (int i = 0; i < allBaseItems.Length; ++i)
            {
                //当前需要激活的状态
                if (allBaseItems[i].ItemType == deActiveItem)
                {
                    allBaseItems[i].DeActive();
                    break;
                }

            }
        }

        if (activeItem != eChemistryItemType.None)
        {
            for (int i = 0; i < allBaseItems.Length; ++i)
            {
                //当前需要激活的状态
                if (allBaseItems[i].ItemType == activeItem)
                {
                    allBaseItems[i].OnActive();
                    break;
                }
            }
        }
    }

    private void PlayAnimation(string strAnimName, bool nextState = true, System.Action finishAction = null)
    {
        if (!isPanelActive)
            return;
        // A null or empty name changes nothing, leaving any running animation and its callback in
        // place; a new animation always replaces the previous callback.
        if (m_ExperiAnim && !string.IsNullOrEmpty(strAnimName))
        {
            isPlayingAnim = true;
            m_ExperiAnim.Play(strAnimName);
            isActiveNextState = nextState;
            playFinishAction = null;
            if (finishAction != null)
                playFinishAction = finishAction;
        }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="tip"></param>
    /// <param name="isShow"></param>
    private void ShowTip(string tip, bool isShow = true)
    {
        if (!isPanelActive)
            return;
        if (m_TipRoot != null)
        {
            if (isShow)
            {
                if (!m_TipRoot.activeSelf) m_TipRoot.SetActive(true);
                m_TipText.text = tip;
            }
            else
            {
                if (m_TipRoot.activeSelf) m_TipRoot.SetActive(false);
            }
        }
    }

    private void ShowLabel(string tip, bool isShow = true, float delayTime = 0)
    {
        if (m_LabelRoot != null)
        {
            // With a delay the label is hidden and only one pending _showLabel is kept, so a later
            // call restarts the wait with the newer text; hiding does not cancel a pending label,
            // only OnActive does.
            if (isShow)
            {
                if (delayTime > 0)
                {
                    m_LabelRoot.SetActive(false);
                    m_LabelStr = tip;
                    if (this.IsInvoking("_showLabel"))
                    {
                        this.CancelInvoke("_showLabel");
                    }
                    this.Invoke("_showLabel", delayTime);
                }
                else
                {
                    if (!m_LabelRoot.activeSelf) m_LabelRoot.SetActive(true);
                    m_LabelText.text = tip;
                }
            }
            else
            {
                if (m_LabelRoot.activeSelf) m_LabelRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke, so the strings used with Invoke and CancelInvoke must match
    /// this method name.
    /// </summary>
    private void _showLabel()
    {
        m_LabelRoot.SetActive(true);
        m_LabelText.text = m_LabelStr;
    }

    private void ShowArrow(bool isShow,int index,Vector3 pos)
    {
        if (m_ArrowRoot != null)
        {
            // Only the image at index is enabled and placed; an index outside the array leaves
            // every image disabled.
            m_ArrowRoot.SetActive(isShow);
            if (isShow)
            {
                for(int i = 0; i < m_ArrowImages.Length; i++)
                {
                    if (i == index)
                    {
                        m_ArrowImages[i].enabled = true;
                        SetArrowPos(m_CavasRectTransform,pos, m_ArrowImages[i].rectTransform);
                    }
                    else
                    {
                        m_ArrowImages[i].enabled = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 设置Arrow的位置
    /// </summary>
    /// <param name="RectTrans"></param>
    /// <param name="worldPoint"></param>
    /// <param name="imgRect"></param>
    private void SetArrowPos(RectTransform RectTrans,Vector3 worldPoint,RectTransform imgRect)
    {
        // The world point is projected with the model camera, then converted into the canvas
        // rectangle's local space with the UI camera; if that conversion fails the arrow keeps its
        // old position.
        Vector2 v1 = RectTransformUtility.WorldToScreenPoint(m_ModelCamera, worldPoint);

        Vector2 Pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTrans, v1, m_UICamera, out Pos))
        {
            // For example a local point of (200, 100) with the default offset becomes (150, 50).
            Pos += m_ArrowOffsetPos;
            imgRect.anchoredPosition = Pos;
        }
    }

    private void ShowFinishTip(bool isShow)
    {
        if(m_FinishTip != null)
        {
            m_FinishTip.SetActive(isShow);
        }
    }

    private void ShowStartTip(bool isShow)
    {
        if (m_StartTip != null)
        {
            m_StartTip.SetActive(isShow);
        }
    }
}
