/*
 * Base behaviour for chemistry-experiment items that can be clicked or dragged, plus the
 * ITargetMove contract and the item-type enum. On Awake the item stores its starting world
 * position and rotation. It also makes its Rigidbody kinematic with no gravity and turns its child
 * box colliders into triggers. OnActive makes the item ready to be handled and picks the first
 * entry of TriggerItemList as the current target type. OnReset, EndMove and RestTarget move it
 * back to the stored position. The move, click and finish hooks invoke public Action callbacks
 * assigned by other code, and OnDestroy clears all six.
 */
using UnityEngine;
//接口主动控制移动
public interface ITargetMove
{
    void StartMove();
    void EndMove();
    string GetName();
    void InitTarget();
    void RestTarget();
    GameObject Target();
}
//标准可点击物体类型
public enum eChemistryItemType
{
    /// <summary>
    /// No item; the experiment events use it for "nothing on this side".
    /// </summary>
    None,
    LiuLiCao,
    YongCha,
    KongJingHe,
    YanKaCaoZhiDaYVage,
    YinCaoZhiDaYVTwo,
    JingZhiDaYDMSX,
    JingZhiYongCha,
    JingZhiSeaTurtlePhotos,
    ChuBaoKongJingHe,
    ChuBaoSeaTurtlePhoto,
    ShengJiaoGongSheYong,
    YouJiaoJuQi,
    // 二氧化碳制取实验的仪器
    火柴盒,
    酒精灯,
    木片,
    大理石试剂瓶,
    镊子,
    稀盐酸试剂瓶,
    稀盐酸试剂瓶帽,
    玻璃缸,
    双孔橡胶塞,
    长颈漏斗,
    短玻璃导管,
    橡胶管,
    长玻璃导管,
    弹簧夹,
    烧杯,
    集气瓶,
    铁架台,
    锥形瓶,
    导管组件,
    玻璃片
}
//可点击物体的基类
public class CKChemistryBaseItem : MonoBehaviour,ITargetMove
{
    //点击类型
    public eChemistryItemType ItemType;
    /// <summary>
    /// Item types this item reacts to, in order. OnActive sets TargetTriggerType from index 0, but
    /// only when the list has entries.
    /// </summary>
    public eChemistryItemType[] TriggerItemList;
    protected eChemistryItemType TargetTriggerType { get; set; }
    /// <summary>
    /// When this text is not empty, OnActive raises event 6024 with the text and true.
    /// </summary>
    public string m_TipStr;
    //碰撞盒
    protected BoxCollider[] m_BoxCollider;
    //Rigibody
    protected Rigidbody m_Rigibody;
    //播放动画名称
    public string m_PlayAnimName;
    //是否开启拖动
    public bool IsDragTrigger = true;

    /// <summary>
    /// Set once in Init, so they stay null until Awake has run.
    /// </summary>
    public GameObject cachedGameObject { get; private set; }
    public Transform cachedTransform { get; private set; }

    //移动到目标回调
    public System.Action MoveTargetFinishCallback;
    //开始移动回调
    public System.Action StartMoveCallback;
    //结束移动回调
    public System.Action EndMoveCallback;
    //与目标点交互成功后的回调
    public System.Action HandleFinishCallback;
    //点击开始和结束回调
    public System.Action StartClickCallback;
    public System.Action EndClickCallback;
    //自身目标所在的初始位置
    protected Vector3 originPos;
    //自身目标初始角度
    protected Quaternion originQua;
    //是否结束
    public bool HasFinish { get; set; }
    //能否接受处理
    public bool CanHandler { get; set; }
    //是否正在移动
    public bool IsMoving { get; set; }
    //位置的保存 当没有HasFinish 为true的时候需要回到 初始位置 会同过RestTarget操作

    protected int targetTriigerIdx;

    /// <summary>
    /// Init runs in Awake, so the stored origin is wherever the object sits when it wakes, before
    /// any Start.
    /// </summary>
    void Awake()
    {
        Init();
    }
    //初始化
    protected virtual void Init()
    {
        cachedGameObject = gameObject;
        cachedTransform = transform;
        // The origin is in world space and is captured only once. OnReset, EndMove and RestTarget
        // all return to it.
        originPos = cachedTransform.position;
        originQua = cachedTransform.rotation;
        //Rigibody设置为运动学刚体
        m_Rigibody = gameObject.GetComponent<Rigidbody>();
        // A Rigidbody is added when missing. Unity needs a Rigidbody on one side of a contact to
        // raise trigger events, and making it kinematic with no gravity keeps physics from moving
        // the item.
        if (m_Rigibody == null)
        {
            m_Rigibody = gameObject.AddComponent<Rigidbody>();
        }

        if (m_Rigibody != null)
        {
            m_Rigibody.useGravity = false;
            m_Rigibody.isKinematic = true;
        }



        // Colliders are gathered only when a subclass has not filled m_BoxCollider before calling
        // base.Init. GetComponentsInChildren without arguments skips inactive children.
        if (m_BoxCollider == null)
        {
            m_BoxCollider = GetComponentsInChildren<BoxCollider>();
        }
        //开启碰撞盒触发
        for (int i = 0; i < m_BoxCollider.Length; i++)
        {
            m_BoxCollider[i].isTrigger = true;
        }
    }
    protected virtual void Start()
    {

    }
    /// <summary>
    /// 激活呈可处理状态
    /// </summary>
    public virtual void OnActive()
    {
        // Clears the finish and moving flags, allows handling and restarts the trigger sequence at
        // index 0.
        cachedGameObject.SetActive(true);
        HasFinish = false;
        CanHandler = true;
        IsMoving = false;
        targetTriigerIdx = 0;
        //队列中的第一个目标
        if(TriggerItemList.Length>0)
        TargetTriggerType = TriggerItemList[targetTriigerIdx];
        //提示文字
        if (!string.IsNullOrEmpty(m_TipStr))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool>(6024, m_TipStr, true);
        }
    }
    /// <summary>
    /// 重置
    /// </summary>
    public virtual void OnReset()
    {
        // Unlike OnActive, this leaves CanHandler false, so the item is visible but cannot be
        // handled until OnActive runs. It restores both position and rotation.
        gameObject.SetActive(true);
        HasFinish = false;
        CanHandler = false;
        IsMoving = false;
        transform.position = originPos;
        transform.rotation = originQua;
    }
    /// <summary>
    /// 失效
    /// </summary>
    public virtual void DeActive()
    {

        gameObject.SetActive(false);
    }

    #region 操作处理
    /// <summary>
    /// 开始移动
    /// </summary>
    public virtual void StartMove()
    {
        StartMoveCallback?.Invoke();
    }

    /// <summary>
    /// 结束移动
    /// </summary>
    public virtual void EndMove()
    {
        // Only the position snaps back; rotation is kept. The snap happens before EndMoveCallback
        // runs, so the callback sees the item at its origin.
        cachedTransform.position = originPos;
        EndMoveCallback?.Invoke();
    }

    /// <summary>
    /// 当移动到目标位置时
    /// </summary>
    public virtual void MoveTargetFinish()
    {
        MoveTargetFinishCallback?.Invoke();
    }
    /// <summary>
    /// 当操作完成后
    /// </summary>
    public virtual void HandleFinish()
    {
        HandleFinishCallback?.Invoke();
    }

    public virtual void StartClick()
    {
        StartClickCallback?.Invoke();
    }
    public virtual void EndClick()
    {
        EndClickCallback?.Invoke();
    }
    #endregion
    /// <summary>
    /// 返回物体名称
    /// </summary>
    /// <returns></returns>
    public virtual string GetName()
    {
        // Returns an empty string unless a subclass overrides it.
        return "";
    }
    /// <summary>
    /// 初始化目标盒子
    /// </summary>
    public virtual void InitTarget() { }
    /// <summary>
    /// 重置target
    /// </summary>
    public virtual void RestTarget()
    {
        // Restores position only, not rotation.
        cachedTransform.position = originPos;
    }
    /// <summary>
    /// 返回自身target
    /// </summary>
    public virtual GameObject Target()
    {
        return gameObject;
    }

    //Mono方法
    public virtual void OnTriggerEnter(Collider other)
    {

    }
    public virtual void OnTriggerExit(Collider other)
    {

    }

    //清理系统事件
    protected virtual void OnDestroy()
    {
        // Dropping the delegates releases this item's references to whatever objects subscribed to
        // them.
        MoveTargetFinishCallback = null;
        StartMoveCallback = null;
        EndMoveCallback = null;
        HandleFinishCallback = null;
        StartClickCallback = null;
        EndClickCallback = null;
    }
    //局部类库
    public static T FindItem<T>(GameObject go) where T : UnityEngine.Object
    {
        // Looks on the object first, then up its parents; GetComponentInParent also checks the
        // object itself. A collider on a child therefore still finds the item above it. Returns
        // null when no T is found.
        T comp = go.GetComponent<T>();
        if (comp != null)
        {
            return comp;
        }
        else if (comp == null)
        {
            comp = go.GetComponentInParent<T>();
            if(comp!=null)
                return comp;
        }
        return default(T);
    }
}
