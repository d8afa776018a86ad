/*
 * Hosts a drag-and-drop exercise. Init scans the knowledge model manager's models, adds a
 * CKModelDrag to each model listed in the container info, creates one hidden target square per
 * listed model from the prefab, and then hides the container. OcResponse opens or closes it.
 * Opening turns the camera manager's camera off, resets each model to its default position and
 * scale, re-arms its trigger and shows the squares. Update drives the drag with the left mouse
 * button: a press raycasts for a draggable, holding moves its target along the allowed axes, and
 * release hands the result to CKModelDrag.EndMove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CKModelDragContainer : MonoBehaviour, IOcInterface
{

    [SerializeField]
    protected CKModelTartgetSquare m_TargetSquarePrefab;

    [SerializeField]
    protected Camera m_Camera;

    private CKModelDragContainerInfo m_info;

    /// <summary>
    /// The object that actually moves, taken from CKModelDrag.Target. It and m_ModelDrag are set on
    /// press and cleared on release.
    /// </summary>
    private GameObject m_target;
    private CKModelDrag m_ModelDrag;

    /// <summary>
    /// Models registered in Init, in the manager's order. Only these are shown, reset and hidden
    /// when the container opens and closes.
    /// </summary>
    List<CKModel> allModels = new List<CKModel>();
    List<CKModelTartgetSquare> allTargetSquare = new List<CKModelTartgetSquare>();

    private bool isDrag = false;

    /// <summary>
    /// World position at press time. Axis-locked moves keep the locked coordinate from this value.
    /// </summary>
    Vector3 currentPos; //target的初始位置
    /// <summary>
    /// Reset to 0 on each press. It is used both as the screen depth and as the z of every dragged
    /// position.
    /// </summary>
    float m_z;
    /// <summary>
    /// Kept from the last press. The hold branch checks its collider.
    /// </summary>
    RaycastHit raycastHit;

    /// <summary>
    /// Difference between the target's world position and the pointer's world point at press time,
    /// so the target does not jump to the pointer.
    /// </summary>
    Vector3 offset;

    void Awake()
    {
        m_Camera = m_Camera != null ? m_Camera : GetComponentInChildren<Camera>();
        m_TargetSquarePrefab.gameObject.SetActive(false);
    }

    void Start()
    {

    }
    void Update()
    {
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        //开始拖拽判断是否射线中碰撞物体 并且为可拖拽，

        if (Input.GetMouseButtonDown(0))
        {
            // Only colliders on the Default layer are hit. A hit with no CKModelDrag among its
            // parents still sets isDrag but leaves the target null, so nothing moves.
            if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default")))
            {
                isDrag = true;

                m_target = null;
                m_ModelDrag = null;
                GameObject hideLook = raycastHit.collider.gameObject;
                m_ModelDrag = hideLook.GetComponentInParent<CKModelDrag>();//射线检测到的可拖拽对象
                if (m_ModelDrag != null)
                {
                    m_target = m_ModelDrag.Target();//target可能是model也可能不是
                    currentPos = m_target.transform.position;
                    m_ModelDrag.StartMove();
                    m_z = 0;
                    // Example: a target at (2, 1, 0) with the pointer mapping to (0.5, 0.5, 0)
                    // gives an offset of (1.5, 0.5, 0). Every later frame adds this offset to the
                    // pointer's world point.
                    offset = m_target.transform.position - m_Camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
                        Input.mousePosition.y, m_z));
                    // Only the dragged model's square keeps an enabled collider, so the trigger
                    // can match only that square.
                    SetOtherColiderDeActive(m_ModelDrag.GetId);
                }
            }
        }
        // Release is handled before hold. Clearing the target here means the hold branch below
        // moves nothing on this frame.
        if (Input.GetMouseButtonUp(0))//松开
        {
            isDrag = false;
            if (m_target != null && m_ModelDrag != null)
            {
                m_ModelDrag.EndMove();
            }

            m_target = null;
            m_ModelDrag = null;
        }

        //物体跟随鼠标移动，左按下的状态
        if (Input.GetMouseButton(0))
        {
            if (isDrag && m_target != null && m_ModelDrag != null && raycastHit.collider.gameObject != null)
            {
                //物體是可拖動的
                //屏幕对象到世界对象的坐标转换
                Vector3 temp = m_Camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_z)) + offset;
                // eXY follows the pointer in x and y, eX keeps y from the press and eY keeps x
                // from the press. Any other move type leaves the target where it is, and z is
                // always m_z.
                switch (m_ModelDrag.MoveType)
                {
                    case eModelDragMoveType.eXY:
                        m_target.transform.position = new Vector3(temp.x, temp.y, m_z);
                        break;
                    case eModelDragMoveType.eX:
                        m_target.transform.position = new Vector3(temp.x, currentPos.y, m_z);
                        break;
                    case eModelDragMoveType.eY:
                        m_target.transform.position = new Vector3(currentPos.x, temp.y, m_z);
                        break;
                }
            }
        }
    }

    public void Init(CKModelDragContainerInfo containerInfo)
    {
        m_info = containerInfo;
        // Entries without a CKModel component, or whose id is not a key in the info dictionary,
        // are skipped.
        List<GameObject> models = CKnowledgeManager.instance.m_KnowledgeModelManager.m_ModelTarget;
        for (int i = 0; i < models.Count; ++i)
        {
            CKModel temp = models[i].GetComponent<CKModel>();
            if (temp != null)
            {
                //模型中是否需要移动该模型
                if (m_info.m_infoDic.ContainsKey(temp.ModelInfo.m_id))
                {
                    // An existing CKModelDrag is kept as it is. Init settings are applied only
                    // when the component is added here.
                    if (temp.GetComponent<CKModelDrag>() == null)
                    {
                        var DragComponent = temp.gameObject.AddComponent<CKModelDrag>();
                        DragComponent.Init(m_info.m_infoDic[temp.ModelInfo.m_id].m_ModelInfo, m_info.m_infoDic[temp.ModelInfo.m_id].m_MoveType);
                    }

                    allModels.Add(temp);

                    // One square is created per listed model under this container. It is
                    // registered only if the copy carries a CKModelTartgetSquare.
                    GameObject target = UIHelper.AddUIChild(m_TargetSquarePrefab.gameObject, gameObject);
                    CKModelTartgetSquare targetSquare = target.GetComponent<CKModelTartgetSquare>();
                    if (targetSquare != null)
                    {
                        targetSquare.Init((m_info.m_infoDic[temp.ModelInfo.m_id].m_TargetInfo));
                        targetSquare.SetSquareActive(false);
                        allTargetSquare.Add(targetSquare);
                    }
                }
            }
        }
        // The container stays hidden until OcResponse(true).
        gameObject.SetActive(false);
    }
    //响应
    public void OcResponse(bool isOC)
    {
        OCContainer(isOC);
    }
    void OCContainer(bool isOC)
    {
        // Activating or deactivating the container first also starts or stops its Update along
        // with the open state.
        gameObject.SetActive(isOC);
        if (isOC)
        {
            CKnowledgeManager.instance.m_CKCameraManager.SetCameraActive(false);
            ShowModel();
            ShowTargetSquare();
        }
        else
        {
            // Closing hides the registered models. The squares were added under this container, so
            // they go inactive with it.
            for (int i = allModels.Count, k = 0; k < i; ++k)
            {
                allModels[k].OCModel(false);
            }
        }
    }
    void ShowModel()
    {
        // Every reopen restores the default local position and scale from the info, so a model
        // placed in an earlier session starts over. SetDefualt then re-arms its trigger box.
        for (int i = allModels.Count, k = 0; k < i; ++k)
        {
            allModels[k].OCModel(true);
            allModels[k].ModelGameObject.transform.localPosition = m_info.m_infoDic[allModels[k].ModelInfo.m_id].m_ModelInfo.m_DefaultPosition;
            allModels[k].ModelGameObject.transform.localScale = m_info.m_infoDic[allModels[k].ModelInfo.m_id].m_ModelInfo.m_DefaultScale;
            if (allModels[k].GetComponent<CKModelDrag>() != null)
            {
                allModels[k].GetComponent<CKModelDrag>().SetDefualt();
            }
        }
    }

    void ShowTargetSquare()
    {
        // Re-shows every square, including those hidden after a successful drop.
        for (int i = allTargetSquare.Count, k = 0; k < i; ++k)
        {
            allTargetSquare[k].SetSquareActive(true);
        }
    }

    /// <summary>
    /// Only squares whose id equals id keep an enabled collider. The others stay visible but stop
    /// triggering.
    /// </summary>
    void SetOtherColiderDeActive(int id)
    {
        for (int i = 0; i < allTargetSquare.Count; i++)
        {
            if (allTargetSquare[i].GetId != id)
            {
                allTargetSquare[i].SetSquareColidderActive(false);
            }
            else
            {
                allTargetSquare[i].SetSquareColidderActive(true);
            }
        }
    }
    void OnDestroy()
    {
        m_info = null;
        m_target = null;
        m_ModelDrag = null;
        // Drops references and empties the lists; the created square objects are not destroyed
        // here.
        allModels.Clear();
        allTargetSquare.Clear();
    }
}
