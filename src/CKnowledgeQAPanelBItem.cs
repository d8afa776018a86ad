/*
 * Description row: a header icon loaded from Resources by "title_ico" and a "title" text, then
 * either a network image from "content_img" or, when that is empty, the "content" text. InitView
 * waits for both Start and SetData. OnViewInited lets the owning panel rebuild its layout once the
 * content is placed.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CKnowledgeQAPanelBItem : MonoBehaviour {
	[SerializeField] private Image headIcon;
	[SerializeField] private Text headText;
	[SerializeField] private Image contentImage;
	[SerializeField] private Text contentText;

	private bool isStarted = false;
	private JsonData jsonData;
    public UnityAction OnViewInited;
	void OnDestroy(){
		jsonData = null;
    }

    void Start()
    {
        isStarted = true;
        contentImage.gameObject.SetActive(false);
        contentText.gameObject.SetActive(false);
        if (jsonData != null)
        {
            InitView();
        }
    }
	public void SetData(JsonData data){
		jsonData = data;
		if (isStarted) {
			InitView();
		}
	}

	void InitView(){
		string url = (string)jsonData ["title_ico"];
		if (!string.IsNullOrEmpty(url)) {
            Sprite sprite = Resources.Load<Sprite>(url);
            headIcon.sprite = sprite;
            headIcon.SetNativeSize();
		}
		headText.text = (string)jsonData ["title"];
		 url = (string)jsonData ["content_img"];
		if (!string.IsNullOrEmpty(url)) 
        {
			// When an image url is present, the text is never shown, and OnViewInited fires only
			// if the download succeeds.
			Singleton<NetworkMgr>.GetInst().GetSprite (url, (bool isSucceess, string msg, Sprite sprite) => {
				if(isSucceess)
                {
					contentImage.sprite = sprite;
                    contentImage.SetNativeSize();
                    contentImage.gameObject.SetActive(true);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform as RectTransform);
                    OnViewInited?.Invoke();
                }
			});
			return;
		}
		string text= (string)jsonData ["content"];
		// The two-character sequence /\ becomes a line break, so "a/\b" shows as two lines.
		text=text.Replace ("/\\","\n");
		contentText.text = text;
        contentText.gameObject.SetActive(true);
        OnViewInited?.Invoke();
    }
}
