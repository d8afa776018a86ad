/*
 * Fills one book row. The icon sprite is loaded from Resources under "UI/ClassIcon/" plus the book
 * name and sized 120 by 155, and the content text is set. The price is formatted with ToPriceStr
 * and shown only when isShowPrice is true; SetBookPriceActive toggles it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderBookGrid : MonoBehaviour
{
    public Image m_BookIcon;
    public Text m_BookName;
    public Text m_BookContent;
    public Text m_BookPrice;


    public void Awake()
    {
    }

    public void Init(string bookName, string bookContent, string bookPrice, bool isShowPrice)
    {
        m_BookIcon.sprite = GetBookSprite(bookName);
        m_BookIcon.rectTransform.sizeDelta = new Vector2(120, 155);
        m_BookContent.text = bookContent;
        m_BookPrice.text = bookPrice.ToPriceStr();
        m_BookPrice.gameObject.SetActive(isShowPrice);
    }

    private Sprite GetBookSprite(string StrSprite)
    {
        return Resources.Load<Sprite>("UI/ClassIcon/" + StrSprite);
    }

    public void SetBookPriceActive(bool isShowPrice)
    {
        m_BookPrice.gameObject.SetActive(isShowPrice);
    }
}
