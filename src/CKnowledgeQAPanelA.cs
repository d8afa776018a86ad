/*
 * Panel for type "16" entries: it builds one list item per matching row in a scroll view and has a
 * full-screen overlay for enlarging an item's icon. An item calls FullScreenImage with itself, and
 * the panel then hides the KnowleageWindow, shows m_FullScreen and lets the item move its icon
 * there. ExitFullScreenImage, also bound to the overlay's button, reverses this, and OnDisable
 * shows the window again so switching panels while enlarged does not leave it hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQAPanelA:  CKnowledgeQAPanelBase {

	[SerializeField] private CKnowledgeQAPanelAItemBase listItem;
	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private GameObject m_FullScreen;

	private KnowleageWindow knowledgeWindow;

    private Button FullScreenBtn;
    private CKnowledgeQAPanelAItemBase itemBase_;
    
    protected override void InitView ()
    {	
		// Each row of the list from SetPanelInfo becomes a clone of the listItem template inside
		// the scroll content.
		for (int i = 0; i < jsonDatas.Count; i++)
		{
			GameObject go = UIHelper.AddUIChild (listItem.gameObject, scrollRect.content.gameObject, true);
			go.GetComponent<CKnowledgeQAPanelAItemBase> ().SetData (jsonDatas [i]);
		}
		if (m_FullScreen != null)
        {
            FullScreenBtn = m_FullScreen.GetComponent<Button>();
            if (FullScreenBtn != null)
            {
                FullScreenBtn.onClick.AddListener(()=> {
                    ExitFullScreenImage();
                });
            }
		}
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        if (m_FullScreen != null)
        {
			m_FullScreen.SetActive(false);
		}
		if (knowledgeWindow == null) 
		{
			// Found once by scene path, with a scene-wide search as fallback, and cached for later
			// enables.
			knowledgeWindow = GameObject.Find ("GameManager/UIRoot/Bot").GetComponentInChildren<KnowleageWindow>(true);
			if (knowledgeWindow==null)
			{
				knowledgeWindow = FindObjectOfType<KnowleageWindow> ();
			}
		}
    }

	public void FullScreenImage(CKnowledgeQAPanelAItemBase item){
		if (knowledgeWindow != null) 
		{
			knowledgeWindow.gameObject.SetActive (false);
		}
		if (m_FullScreen != null) 
		{
			m_FullScreen.SetActive (true);
            itemBase_ = item;
			itemBase_.FullScreen (m_FullScreen.transform);
		}
	}

	public void ExitFullScreenImage(){
		if (knowledgeWindow != null) 
		{
			knowledgeWindow.gameObject.SetActive (true);
		}
		if (m_FullScreen != null) 
		{
			m_FullScreen.SetActive (false);
            if (itemBase_)
            {
                itemBase_.ResetItem();
            }
        }
	}

    protected override void OnDisable()
    {
        base.OnDisable();
        if (knowledgeWindow != null)
        {
            knowledgeWindow.gameObject.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        knowledgeWindow = null;
        itemBase_ = null;
    }

}
