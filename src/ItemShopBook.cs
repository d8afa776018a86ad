/*
 * Shows one shop book: its name and short name as text, and an icon loaded from Resources under
 * UI/ClassIcon/ plus the item's bookDescr.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShopBook : MonoBehaviour
{
    public Text txtBookName;
    public Text txtBookCe;
    public Image imgBookImg;

    /// <summary>
    /// 初始化显示信息
    /// </summary>
    /// <param name="item"></param>
    public void InitShopBookItem(ShopBookItem item)
    {
        txtBookName.text = item.bookName;
        txtBookCe.text = item.bookCe;
        imgBookImg.sprite = GetBookSprite(item.bookDescr);
    }
    /// <summary>
    /// 获取内存中的Sprite对象
    /// </summary>
    /// <param name="StrSprite"></param>
    /// <returns></returns>
    Sprite GetBookSprite(string StrSprite)
    {
        // With no Sprite at this path, Resources.Load returns null and the Image is left without a
        // sprite.
        string StrPath = "UI/ClassIcon/" + StrSprite;
        return Resources.Load<Sprite>(StrPath);
    }
}
