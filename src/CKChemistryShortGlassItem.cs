/*
 * Short glass tube piece of the experiment: picking it up snaps it to a fixed start pose, and
 * touching an item of its target type marks it finished and locks it. Released while finished, it
 * tweens into its target pose and then raises event 6022 to activate the 橡胶管 item. Otherwise it
 * tweens back to its origin.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 短玻璃管
/// </summary>
public class CKChemistryShortGlassItem : CKChemistryBaseItem
{
    /// <summary>
    /// 开始时候的移动位置
    /// </summary>
    public Vector3 m_StartMovePos;
    public Vector3 m_StartQue;

    /// <summary>
    /// 目标位置
    /// </summary>
    public Vector3 m_TargetPos;
    public Vector3 m_TargetQue;

    protected override void Init()
    {
        base.Init();
    }

    public override void StartMove()
    {
        base.StartMove();
        cachedTransform.position = m_StartMovePos;
        cachedTransform.rotation = Quaternion.Euler(m_StartQue);
    }

    public override void HandleFinish()
    {
        base.HandleFinish();
        cachedTransform.DORotate(m_TargetQue, 0.5f);
        // Event 6022 fires only after the half-second move completes, so the next item appears
        // once the tube has settled; None means no item is deactivated.
        cachedTransform.DOMove(m_TargetPos, 0.5f).OnComplete(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger(6022, eChemistryItemType.None, eChemistryItemType.橡胶管);
        });
    }

    /// <summary>
    /// 触发进入
    /// </summary>
    /// <param name="other"></param>
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        CKChemistryBaseItem item = other.gameObject.GetComponent<CKChemistryBaseItem>();
        if (item != null && item.ItemType == TargetTriggerType)
        {
            HasFinish = true;
            CanHandler = false;
        }
    }

    public override void EndMove()
    {
        cachedTransform.DOMove(originPos, 0.5f);
        cachedTransform.DORotateQuaternion(originQua, 0.5f);
    }
}
