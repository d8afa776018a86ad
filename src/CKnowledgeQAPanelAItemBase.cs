/*
 * Shared list item for CKnowledgeQAPanelA: it shows a name and a network-loaded icon, and it can
 * lift the icon into the panel's full-screen overlay and put it back. Data may arrive before or
 * after Start; InitView runs once both have happened, whichever comes second.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
//知识问答面板A-Item

public class CKnowledgeQAPanelAItemBase : MonoBehaviour {
	[SerializeField] protected Image itemIcon;
	[SerializeField] protected Text itemName;
	[SerializeField] protected RectTransform itemIconParent;

	protected bool isStarted = false;
	protected JsonData jsonData;
	protected Vector2 originSize;
	protected Button m_Button;
	protected CKnowledgeQAPanelA panel;
    private Canvas m_canvas;

    public virtual void SetData(JsonData data)
    {
		jsonData = data;
		if (isStarted)
        {
			InitView();
		}
	}

	void Start(){
		isStarted = true;
		// Hidden until the icon download succeeds, so a failed or empty url shows no icon.
		itemIcon.gameObject.SetActive (false);
		if (jsonData != null)
        {
			InitView();
		}
	}

	void OnDestroy(){
		jsonData = null;
		panel = null;
	}
    protected virtual void InitView()
    {
		itemName.text = (string)jsonData ["name"];
		string url = (string)jsonData ["url"];
		if (!string.IsNullOrEmpty(url))
        {
			Singleton<NetworkMgr>.GetInst().GetSprite (url, (bool isSucceess, string msg, Sprite sprite) => {
                if (isSucceess)
                {
                    itemIcon.sprite = sprite;
                    itemIcon.gameObject.SetActive(true);
                }
            });
		}
		// Captured here so that ResetItem can restore it after full screen.
		originSize = itemIcon.GetComponent<RectTransform> ().sizeDelta;
		panel = GetComponentInParent<CKnowledgeQAPanelA> ();
		m_Button = this.GetComponentInChildren<Button> ();
		if (m_Button != null) 
		{
			m_Button.onClick.AddListener (() => {
				panel.FullScreenImage(this);
			});
		}
        m_canvas = GetComponentInParent<Canvas>();
	}

	/// <summary>
	/// Reparents the icon into the overlay and makes it a square as tall as the screen in canvas
	/// units. Example: a 1080-pixel screen with scaleFactor 1.5 gives 720 by 720.
	/// </summary>
	public virtual void FullScreen(Transform transform){
		itemIcon.transform.SetParent (transform);
		itemIcon.rectTransform.anchoredPosition = Vector2.zero;
        float height = Screen.height;
        if (m_canvas != null)
        {
            height /= m_canvas.scaleFactor;
        }
        itemIcon.rectTransform.sizeDelta = new Vector2 (height, height);
	}

	public virtual void ResetItem(){
		// Without itemIconParent the icon stays in the overlay.
		if (itemIconParent != null) 
		{
			itemIcon.transform.SetParent (itemIconParent);
			itemIcon.rectTransform.anchoredPosition = Vector2.zero;
			itemIcon.rectTransform.sizeDelta = originSize;
		}
	}
}
