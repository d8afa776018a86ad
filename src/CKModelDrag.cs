/*
 * Makes a knowledge model draggable onto its own target square. Init stores the model info, the
 * drag axis and the default position. SetDefualt finds the named mesh child and attaches a
 * CKModelTrigger, which reports through OnTrigger whether the mesh overlaps the square with the
 * same id. The container calls StartMove when a drag begins and EndMove when it ends. EndMove
 * either fires the events when the overlap flag is set or puts the model back at its default local
 * position.
 */
using UnityEngine;

public class CKModelDrag : MonoBehaviour, ITargetMove
{

    /// <summary>
    /// Set by the trigger callback while the mesh overlaps its matching square. EndMove reads and
    /// clears it, and Init, SetDefualt and RestTarget also reset it.
    /// </summary>
    private bool isTrigger;
    //Target 
    Vector3 originPos;
    //info
    private CKModelInfo modelInfo;
    /// <summary>
    /// Stays null until SetDefualt finds the mesh child and adds a trigger to it. Once it is set,
    /// later SetDefualt calls only re-enable its box.
    /// </summary>
    CKModelTrigger modelTrigger = null;

    public GameObject cachedGameObject { get; private set; }

    public eModelDragMoveType MoveType { get; set; }

    /// <summary>
    /// Returns -1 before Init has run or after OnDestroy has cleared the info.
    /// </summary>
    public int GetId
    {
        get
        {
            if (modelInfo != null)
                return modelInfo.m_id;
            else
                return -1;
        }
    }
    void Awake()
    {
        cachedGameObject = gameObject;
    }
    public void Init(CKModelInfo info, eModelDragMoveType moveTpye)
    {
        modelInfo = info;
        MoveType = moveTpye;
        isTrigger = false;
        // Init must run before SetDefualt, EndMove or RestTarget, because each of them reads
        // modelInfo.
        originPos = modelInfo.m_DefaultPosition;
    }
    public void SetDefualt()
    {
        if (modelTrigger == null)
        {
            if (!string.IsNullOrEmpty(modelInfo.m_MeshName))
            {
                Transform modelTrans = FindHelper.FindChild(this.transform, modelInfo.m_MeshName);
                if (modelTrans != null)
                {
                    SetBoxCollider(modelTrans.gameObject);
                }
                else
                {
                    DebugHelper.LogWarning(modelInfo.m_id + " has no find mesh , meshname : " + modelInfo.m_MeshName);
                }
            }
            else
            {
                DebugHelper.LogWarning(modelInfo.m_id + " meshname is null , can not drag model : " + modelInfo.m_MeshName);
            }

        }

        // This runs both after a fresh lookup and on repeat calls, so a trigger that was just
        // added is enabled and any stale overlap flag is cleared.
        if (modelTrigger != null)
        {
            modelTrigger.SetBoxActive(true);
            isTrigger = false;
        }
    }
    void SetBoxCollider(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // A trigger is added only when the child has none. If one is already there, this call
        // leaves modelTrigger unassigned.
        if (go.GetComponent<CKModelTrigger>() == null)
        {
            modelTrigger = go.AddComponent<CKModelTrigger>();
            modelTrigger.Init(modelInfo, OnTrigger);
        }
    }

    void OnTrigger(bool isTrrigger_)
    {
        isTrigger = isTrrigger_;
    }

    public void InitTarget()
    {

    }

    public void StartMove()
    {

    }

    public void EndMove()
    {
        // Matched drop. The model-trigger event goes out with the model id first, and squares
        // listening for it hide the square with that id. The box is then disabled so the placed
        // model stops reporting overlaps, and after that the model's own event id fires.
        if (isTrigger)
        {
            Singleton<EventMgr>.GetInst().EventTrigger((int)KnowledgeEvent.Cote_Model_Trigger, modelInfo.m_id);
            modelTrigger.SetBoxActive(false);
            EventTrigger(modelInfo.m_EventId);
            isTrigger = false;
        }
        else
        {
            // Missed drop: the model snaps back to its default local position.
            RestTarget();
        }
    }
    public string GetName()
    {
        return cachedGameObject.name;
    }
    public void RestTarget()
    {
        isTrigger = false;
        // Moves the object returned by Target, not the object this component sits on.
        Target().transform.localPosition = originPos;
    }
    public GameObject Target()
    {
        // Needs a CKModel on the same object. The container adds this component only to objects
        // that have one.
        return cachedGameObject.GetComponent<CKModel>().ModelGameObject;
    }
    void OnDestroy()
    {
        modelInfo = null;
        modelTrigger = null;
    }
    public void EventTrigger(int eventId)
    {
        // Negative event ids are skipped, so no listener is notified for them.
        if (eventId < 0)
        {
            return;
        }
        CKEventManager.instance.NotifyKListener(eventId);
    }
}
