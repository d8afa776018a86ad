/*
 * Lists the user's cards and the books of one chosen card. OnEnter hides the detail panel and asks
 * for the cards, and ResolverCards rebuilds one button per card. A card's button runs ShowCard,
 * which stores the card id and asks for that card's books. ResolverBooks fills m_Books in the same
 * order as the CardBookItem indices. UseCard pairs m_CardId with the book at the detail panel's
 * first chosen index.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 我的卡券: the user's cards. Choosing a card lists its books in the detail panel, one
/// CardBookItem each; the use button takes the book chosen there with the card.
/// </summary>
public class CardPanel : BasePanel
{
    public Button m_Btn_Return;
    public Transform m_CardContainer;
    public Button m_CardItem;
    public CardDetialPanel m_CardDetialPanel;
    public Transform m_BookContainer;
    public CardBookItem m_CardBookItem;
    public Button m_Btn_Use;

    private string m_CardId;
    private List<CardBookInfo> m_Books = new List<CardBookInfo>();

    public override void Init()
    {
        m_Btn_Return.onClick.AddListener(() => MonoSingleton<UIMgr>.GetInst().BackToLastPanel());
        m_Btn_Use.onClick.AddListener(UseCard);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_CardDetialPanel.gameObject.SetActive(false);
        Singleton<PostMgr>.GetInst().GetCard(ResolverCards);
    }

    private static void Clear(Transform container)
    {
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Whether the reply is a success; otherwise its message is shown.
    /// </summary>
    private static bool Succeeded(JsonData json)
    {
        if (json.TryParse("code") == "0")
        {
            return true;
        }
        // When TryParse gives no message, a generic network-error text is shown instead.
        MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message") ?? "网络错误", true);
        return false;
    }

    private void ResolverCards(JsonData json)
    {
        // Old card buttons are removed first, so they are gone even when the reply fails.
        Clear(m_CardContainer);
        if (!Succeeded(json))
        {
            return;
        }
        JsonData data = json["data"];
        for (int i = 0; i < data.Count; i++)
        {
            // The id is held in a local made fresh each loop, so each button's lambda keeps its
            // own card's id.
            string cardId = data[i].TryParse("Id");
            GameObject card = UIHelper.AddUIChild(m_CardItem.gameObject, m_CardContainer.gameObject);
            card.GetComponentInChildren<Text>().text = data[i].TryParse("Name");
            card.GetComponent<Button>().onClick.AddListener(() => ShowCard(cardId));
        }
    }

    private void ShowCard(string cardId)
    {
        m_CardId = cardId;
        // The selection is cleared before the new book list arrives; otherwise an old index could
        // point past the end of the new m_Books.
        m_CardDetialPanel.index.Clear();
        Singleton<PostMgr>.GetInst().GetHavingBook(cardId, ResolverBooks);
    }

    private void ResolverBooks(JsonData json)
    {
        Clear(m_BookContainer);
        m_Books.Clear();
        if (!Succeeded(json))
        {
            return;
        }
        m_CardDetialPanel.gameObject.SetActive(true);
        JsonData data = json["data"];
        for (int i = 0; i < data.Count; i++)
        {
            m_Books.Add(data[i].GetCardBookInfo());
            GameObject book = UIHelper.AddUIChild(m_CardBookItem.gameObject, m_BookContainer.gameObject);
            // Here i is both the book's slot in m_Books and the index the item reports, which is
            // what UseCard relies on.
            book.GetComponent<CardBookItem>().Init(m_Books[i], i);
        }
    }

    /// <summary>
    /// Uses the card on the chosen book, then lists the card's books again.
    /// </summary>
    private void UseCard()
    {
        if (m_CardDetialPanel.index.Count == 0)
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips("请选择课本！", true);
            return;
        }
        // Only the first chosen index is used; for example, an index list of [2] sends
        // m_Books[2].BookId.
        Singleton<PostMgr>.GetInst().UseCard(m_CardId, m_Books[m_CardDetialPanel.index[0]].BookId, json =>
        {
            if (Succeeded(json))
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("使用成功", true);
                ShowCard(m_CardId);
            }
        });
    }
}
