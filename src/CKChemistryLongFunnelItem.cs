/*
 * Long funnel that snaps to a fixed pose when a drag starts and must touch each entry of
 * TriggerItemList in order. Each match on a CKChemistryBaseItem advances targetTriigerIdx, and a
 * match on the last entry finishes the item. HandleFinish plays the animation, raises
 * FinishTriggerScene naming 双孔橡胶塞 and None, and hides the funnel.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CKChemistryLongFunnelItem : CKChemistryBaseItem
{
    //直接放入玻璃缸
    public Vector3 m_StartMovePos;

    public Vector3 m_StartQue;

    protected override void Init()
    {
        base.Init();
    }


    public override void StartMove()
    {
        base.StartMove();
        this.cachedTransform.position = m_StartMovePos;
        this.cachedTransform.rotation = Quaternion.Euler(m_StartQue.x, m_StartQue.y, m_StartQue.z);

    }

    public override void HandleFinish()
    {
        base.HandleFinish();
        if (!string.IsNullOrEmpty(m_PlayAnimName))
        {
            Singleton<EventMgr>.GetInst().EventTrigger<string, bool, System.Action>(ChemistryEventType.PlayAnim, m_PlayAnimName, true, null);

            Singleton<EventMgr>.GetInst().EventTrigger(ChemistryEventType.FinishTriggerScene, eChemistryItemType.双孔橡胶塞, eChemistryItemType.None);

            cachedGameObject.SetActive(false);
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        CKChemistryBaseItem temp = other.gameObject.GetComponent<CKChemistryBaseItem>();
        if (temp != null)
        {
            if (temp.ItemType == TargetTriggerType)
            {
                // Example: with three entries, matches at indexes 0 and 1 advance to 2, and the
                // match at 2 satisfies 2 >= 3 - 1 and finishes; a one-entry list finishes on the
                // first match.
                if (targetTriigerIdx >= (TriggerItemList.Length - 1))
                {
                    HasFinish = true;
                    CanHandler = false;
                }
                else
                {
                    targetTriigerIdx++;
                    TargetTriggerType = TriggerItemList[targetTriigerIdx];
                }
                
            }
        }
    }


    public override void EndMove()
    {
        cachedTransform.DOMove(originPos, 1f);
        cachedTransform.DORotateQuaternion(originQua, 1f);
    }

}
