/*
 * A movable bottle as an ITargetMove whose interface methods do nothing. Its Start wires the cap's
 * move callbacks to reparent the cap. While being moved, the cap sits under the bottle's parent
 * and moves on its own. When the move ends it goes back under the bottle and follows it again.
 */
using UnityEngine;

public class WildMouthBottle : MonoBehaviour,ITargetMove {
    public string m_strName = "";
    public BottleCap m_BottleCap;
    public string m_strID = "";

    public BoxCollider m_BottleCapBoxCollider;
  
    void Start ()
    {
        m_BottleCap.StartMoveCallback = () =>
        {
            m_BottleCap.transform.parent = this.transform.parent;
        };
        m_BottleCap.EndMoveCallback = () =>
         {
             m_BottleCap.transform.parent = this.transform;
         };

        if (m_BottleCapBoxCollider != null)
        {
            // Renames the cap collider's GameObject to m_strID, so code that keys contacts by
            // collider name, such as Demo's trigger tracking, sees this ID.
            m_BottleCapBoxCollider.name = m_strID;
            m_BottleCap.SetCapColliderID(m_strID);
        }
    }


    public void EndMove()
    {
       
    }

    public string GetName()
    {
        return m_strName;
    }

    public void InitTarget()
    {
       
    }

    public void RestTarget()
    {
       
    }

    public void StartMove()
    {
       
    }

    public GameObject Target()
    {
        return this.gameObject;
    }
	
}
