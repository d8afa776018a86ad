/*
 * Fills one book entry with its name, category and knowledge-point count, and makes its button
 * store the book id, open the catalog panel and start a record for that book.
 */
using UnityEngine.UI;
using UnityEngine;

public class BookItem : MonoBehaviour
{
	public Text Txt_Name;
	public Text Txt_Subject;
	public Text Txt_Descr;

	public Button btnBook_buy;
	public GameObject hideButton;

	public Button btnBook;
	public Image image;
	public Sprite sprite1;
	public Sprite sprite2;
	public Sprite sprite3;

	void Awake()
	{
		// Only looks up the Button on the child named "Image" when none was assigned in the
		// inspector.
		btnBook = btnBook != null ? btnBook : transform.Find("Image").GetComponent<Button>();
	}
	public void InitBookItem(QueryBookInfo info)
	{
		Txt_Name.text = info.Name;
		Txt_Subject.text = info.CategoryName;
        Txt_Descr.text = string.Format("包含{0}个知识点", info.BookNodesCount);

        // Clearing first keeps the entry from stacking handlers when it is reused for another
        // book.
        btnBook.onClick.RemoveAllListeners();
		btnBook.onClick.AddListener(() =>
		{
			CUserInfoManager.instance.m_CurrBID = info.id;
			MonoSingleton<UIMgr>.GetInst().PushPanel("CatalogPanel");
			Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.课堂界面,"课本_"+info.Name,info.id, false, false);
		});

		image.sprite = GetBookSprite(info.CategoryName);
	}

	Sprite GetBookSprite(string StrSprite)
	{
		// The icon is found by category name, so each category needs a sprite at this Resources
		// path, or the image is left with no sprite.
		return Resources.Load<Sprite>("UI/ClassIcon/" + StrSprite);
	}

}
