/*
 * A start panel that keeps the lever game and the table hidden until an item is dropped on it.
 * Start caches the PhyUIDrag of each child under m_DropParent, wires the back button to quit and
 * end the data record, and shows the current knowledge name as the title. Enabling the panel
 * scales it in from zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PhyUISlotShowAndHint : MonoBehaviour, IDropHandler
{
    public GameObject m_LeverGame;
    public GameObject m_Table;
    public Transform m_DropParent;
    private PhyUIDrag[] m_PhyUIDrag;
    public Button m_BtnBack;
    public Text m_TxtTitle;

    void Start()
    {
        m_LeverGame.SetActive(false);
        m_Table.SetActive(false);
        m_PhyUIDrag = new PhyUIDrag[m_DropParent.childCount];
        for (int i = 0; i < m_PhyUIDrag.Length; i++)
        {
            m_PhyUIDrag[i] = m_DropParent.GetChild(i).GetComponent<PhyUIDrag>();
        }
        m_BtnBack.onClick.AddListener(() =>
        {
            Utils.Quit();
            Singleton<DataRecordPoint>.GetInst().EndRecord(Singleton<DataRecordPoint>.GetInst().StartRecordId, null);
        });
        m_TxtTitle.text = CUserInfoManager.instance.m_CurrKnowledgeName;
    }

    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.3F);
    }
    public void OnDrop(PointerEventData eventData)
    {
        GameObject go = eventData.pointerDrag;
        if (go != null)
        {
            go.GetComponent<PhyUIShowAndHint>().gameObject.SetActive(false);
            go.GetComponent<PhyUIShowAndHint>().Pos();
            // After the 0.3 s shrink, the panel hides, the lever game and table appear, and the
            // cached weights are destroyed.
            transform.DOScale(0, 0.3F).OnComplete(delegate
           {
               gameObject.SetActive(false);
               m_LeverGame.SetActive(true);
               m_Table.SetActive(true);
               for (int i = 0; i < m_PhyUIDrag.Length; i++)
               {
                   // Unity's overloaded null check skips weights that are already destroyed.
                   if (m_PhyUIDrag[i] != null)
                   {
                       Destroy(m_PhyUIDrag[i].gameObject);
                   }
               }
           });
        }
    }

}
