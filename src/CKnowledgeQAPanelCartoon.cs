/*
 * Panel for type "19" entries that shows the row's "content" text on a background sized to the
 * text once layout has settled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQAPanelCartoon:  CKnowledgeQAPanelBase {

	[SerializeField] private Text	textView;
	[SerializeField] private RectTransform	textBg;
	private bool isResize = false;

	protected override void InitView ()
    {	
		base.InitView ();
		isResize = true;
		textView.text = (string)jsonData ["content"];
	}

	private void Update()
    {
		//留出一帧的时间重新计算消息体大小
		if (isResize) 
		{
			isResize =false;

			RectTransform textSize = textView.gameObject.GetComponent<RectTransform> ();
			Vector2 tempSize = textBg.sizeDelta;
			// Short text (under 50 high) gets a fixed 110 background; otherwise 60 is added, so
			// text 120 high gives 180.
			if (textSize.sizeDelta.y < 50)
            {
				tempSize.y = 110f;
			} 
			else
            {
				tempSize.y = 60f + textSize.sizeDelta.y;
			}
			textBg.sizeDelta = tempSize;
		}
	}
}
