/*
 * A UI list entry that stands for a scene object implementing ITargetMove. When pressed, it gives
 * CKRayMoveTarget its TargetRect and a callback. When that callback runs, it hides the entry,
 * shows the scene object and hands it over as the object to move. ResetItem undoes this.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipmentItem : MonoBehaviour,IPointerDownHandler
{
    private string m_strEquipmentName = "";
    public Text m_lbNameText;
    public ITargetMove EquipmentTarget;
    public RectTransform TargetRect;

    //初始化目标物体
    public void InitEquipmentItem(ITargetMove Target,string name)
    {
        EquipmentTarget = Target;
        m_strEquipmentName = name;
        if (m_lbNameText!=null)
        {
            m_lbNameText.text = m_strEquipmentName;
        }
    }

    public void InitEquipmentItem(int id, string name)
    {
        GameObject target = CKnowledgeManager.instance.GetKnowledgeTargrt(id);
        // If the looked-up object has no ITargetMove, EquipmentTarget keeps its previous value.
        if (target.GetComponent<ITargetMove>() != null)
        {
            EquipmentTarget = target.GetComponent<ITargetMove>();
        }
        m_strEquipmentName = name;
        if (m_lbNameText != null)
        {
            m_lbNameText.text = m_strEquipmentName;
        }
    }

    /// <summary>
    /// Swaps visibility: the list entry hides and its scene object appears.
    /// </summary>
    public void HideItem()
    {
        this.gameObject.SetActive(false);
        EquipmentTarget.Target().SetActive(true);
    }

    public void ResetItem()
    {
        this.gameObject.SetActive(true);
        EquipmentTarget.Target().SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CKRayMoveTarget.instance != null)
        {
            CKRayMoveTarget.instance.m_TestImage = TargetRect;
            // Runs later, when CKRayMoveTarget invokes it. It also clears m_TestImage so the rect
            // is not used again.
            CKRayMoveTarget.instance.m_UICreatCallback = () =>
             {
                 HideItem();
                 CKRayMoveTarget.instance.target = this.EquipmentTarget;
                CKRayMoveTarget.instance.m_TestImage = null;
             };
        }
    }
}
