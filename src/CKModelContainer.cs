/*
 * Shows a three-slot carousel of models taken from the knowledge model list. InitContainer keeps
 * each CKModel whose id is a key in the container info's dictionary, sorts them by id and hides
 * the container. The Next and Pre buttons move a wrapping index and redraw the carousel: the
 * current model goes at full configured scale, its neighbours at one third, and all others are
 * hidden. Clicking the current slot records the selection and fires that model's event. Closing
 * through OcResponse hides every model except the selected one, which goes back to its own default
 * placement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CKModelContainer : MonoBehaviour,IOcInterface
{
    public Button NextBtn;
    public Button PreBtn;

    public RectTransform CurrentModeTrans;
    public RectTransform NextModeTrans;
    public RectTransform PreModeTrans;

    public Button CurrentModeBtn;
    public Button NextModeBtn;
    public Button PreModeBtn;
    
    CKModelContainerInfo info;//信息

    #region 计算索引
    /// <summary>
    /// Index into allModels, which InitContainer sorts by ascending id.
    /// </summary>
    int currentIdx = 0; //当前所在位置索引

    /// <summary>
    /// Set by InitContainer to the dictionary count minus one.
    /// </summary>
    int MaxIndex = 0;

    int CurrentIdx
    {
        get { return currentIdx; }
        // Values past either end wrap: anything above MaxIndex becomes 0 and anything below 0
        // becomes MaxIndex; e.g. with MaxIndex 4, 5 becomes 0 and -1 becomes 4.
        set
        {
            currentIdx = value;
            if (currentIdx > MaxIndex)
                currentIdx = 0;
            if (currentIdx < 0)
                currentIdx = MaxIndex;

        }
    }

    /// <summary>
    /// With two models NextIdx and PreIdx are the same index, and SetModelShow puts it in the next
    /// slot; with one model both equal CurrentIdx, and the current slot takes it.
    /// </summary>
    int NextIdx
    {
        get
        {
            int rt = CurrentIdx;
            rt++;
            if (rt > MaxIndex)
                rt = 0;
            return rt;
        }
    }

    int PreIdx
    {
        get
        {
            int rt = CurrentIdx;
            rt--;
            if (rt < 0)
                rt = MaxIndex;
            return rt;
        }
    }

    /// <summary>
    /// The side slots draw models at this fraction of their configured scale.
    /// </summary>
    float NextPreScale = 0.333f;
    #endregion

    // Use this for initialization
    void Awake()
    {
        // Each step changes the index first, then SetModelShow places every model again.
        NextBtn.onClick.AddListener(delegate ()
        {
            CurrentIdx++;
            SetModelShow();
        });

        PreBtn.onClick.AddListener(delegate ()
        {
            CurrentIdx--;
            SetModelShow();
        });

        // CurrentIdx is read at click time, so the click acts on whichever model is current then.
        CurrentModeBtn.onClick.AddListener(delegate () { OnModelClick(CurrentIdx); });
    }

    void Start()
    {
       
    }

    public void InitContainer(CKModelContainerInfo containerInfo)
    {
        info = containerInfo;
        CurrentIdx = 0;
        // MaxIndex follows the dictionary size, and models are matched to entries by
        // ModelInfo.m_id.
        MaxIndex = info.m_modelDic.Count-1;

        allModels.Clear();

        List<GameObject> ck3dModels = CKnowledgeManager.instance.m_KnowledgeModelManager.m_ModelTarget;

        // The loop direction has no effect on the result, because the list is sorted by id
        // afterwards.
        for (int i = ck3dModels.Count - 1; i >= 0; i--)
        {
            var ckmodel = ck3dModels[i].GetComponent<CKModel>();
            if (ckmodel != null && info.m_modelDic.ContainsKey(ckmodel.ModelInfo.m_id))
            {
                allModels.Add(ckmodel);
            }

        }
        // Sorts ascending by m_id, so ids 7, 3 and 5 end up in the order 3, 5, 7.
        allModels.Sort((left, right) =>
        {
            if (left.ModelInfo.m_id > right.ModelInfo.m_id)
            {
                return 1;
            }
            else if (left.ModelInfo.m_id == right.ModelInfo.m_id)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });

        // The container stays hidden until OcResponse(true) shows it and draws the carousel.
        gameObject.SetActive(false);

    }

    /// <summary>
    /// 展示效果
    /// </summary>
    void SetModelShow()
    {
        for (int i = 0; i < allModels.Count; i++)
        {
            if (i == CurrentIdx)
            {
                // Scale comes from the container dictionary's entry for this id, not from the
                // model's own ModelInfo.
                SetModelUIPos(allModels[i], CurrentModeTrans, info.m_modelDic[allModels[i].ModelInfo.m_id].m_DefaultScale, true);
                allModels[i].OCModel(true);
            }
            else
            if (i == NextIdx)
            {
                SetModelUIPos(allModels[i], NextModeTrans, info.m_modelDic[allModels[i].ModelInfo.m_id].m_DefaultScale, false);
                allModels[i].OCModel(true);
            }
            else
            if (i == PreIdx)
            {
                SetModelUIPos(allModels[i], PreModeTrans, info.m_modelDic[allModels[i].ModelInfo.m_id].m_DefaultScale, false);
                allModels[i].OCModel(true);
            }
            else
            {
                allModels[i].OCModel(false);
            }
        }
    }

    void SetModelUIPos(CKModel model, RectTransform rectTrans, Vector3 scale,bool IsCurrentIdx)
    {
        // The wrapper's scale is reset to one so that only the inner model object carries the slot
        // scale; the inner object takes the slot's world position.
        model.transform.localScale = Vector3.one;
        model.ModelGameObject.transform.position = rectTrans.position;
        if (IsCurrentIdx)
        {
            model.ModelGameObject.transform.localScale = scale;
        }
        else
        {
            model.ModelGameObject.transform.localScale = scale * NextPreScale;
        }

    }
    /// <summary>
    /// -1 means nothing is selected; OnModelClick sets it, and each opening of the container clears
    /// it.
    /// </summary>
    int SelectIdx = -1;
    public void OcResponse(bool isOC)
    {
        OCModelContainer(isOC);
    }
    /// <summary>
    /// 关闭显示
    /// </summary>
    /// <param name="isOC"></param>
    void OCModelContainer(bool isOC)
    {
        gameObject.SetActive(isOC);
        if (isOC)
        {
            SelectIdx = -1;

            SetModelShow();

            // The knowledge manager's camera is switched off while the carousel is shown.
            CKnowledgeManager.instance.m_CKCameraManager.SetCameraActive(false);
        }
        else
        {
            // With SelectIdx -1 every model is hidden; otherwise the selected one stays visible at
            // its ModelInfo default local position and scale.
            for (int i = 0; i < allModels.Count; i++)
            {
                if (i != SelectIdx)
                {
                    allModels[i].OCModel(false);
                }
                else
                {
                    allModels[i].ModelGameObject.transform.localPosition = allModels[i].ModelInfo.m_DefaultPosition;

                    allModels[i].ModelGameObject.transform.localScale = allModels[i].ModelInfo.m_DefaultScale;
                }
            }
        }
    }

    private void OnModelClick(int index)
    {
        SelectIdx = index;

        // Only the event is fired; an index that matches no model does nothing.
        for (int i = 0; i < allModels.Count; i++)
        {
            if (i == index)
            {
                allModels[i].EventTrigger(info.m_modelDic[allModels[i].ModelInfo.m_id].m_EventId);
                return;
            }
        }
    }

    List<CKModel> allModels = new List<CKModel>();


    void OnDestroy()
    {
        info = null;
        allModels.Clear();
    }
}
