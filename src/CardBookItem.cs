/*
 * Fills one book row from a CardBookInfo and, when the row's toggle is switched on, makes this
 * row's index the only entry in the CardDetialPanel component's index list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardBookItem : MonoBehaviour {
    //章节树详情界面
    public GameObject CardDetialPanel;
    //获得课本对应的图片
    public Image m_BoomImg;
    //课本状态
    public GameObject Not;
    //课本名称
    public Text BookName;
    //单选
    public GameObject Toggle;
    public int index;
    //课本信息
    public CardBookInfo cardBookInfo;

    public void Init(CardBookInfo _cardBookInfo, int _index) {
        cardBookInfo = _cardBookInfo;
        index = _index;
        BookName.text = _cardBookInfo.BookName;
        // The sprite is looked up by category name, so books in one category share an icon;
        // Resources.Load gives null when no such sprite exists.
        m_BoomImg.sprite = Resources.Load<Sprite>("UI/ClassIcon/" + cardBookInfo.CategoryName);
        // Only the exact text "True" counts as owned: it shows Not and hides the toggle so the
        // book cannot be picked. Any other value, "true" included, leaves the toggle shown.
        if (_cardBookInfo.HavingBook == "True") {
            Not.SetActive(true);
            Toggle.SetActive(false);
        } else {
            Not.SetActive(false);
            Toggle.SetActive(true);
        }
        // Clearing before adding keeps at most one index in the panel's list, so the last row
        // switched on wins; switching a row off leaves the list as it is.
        Toggle.GetComponent<Toggle>().onValueChanged.AddListener((isOn) => {
            if (isOn) {
                CardDetialPanel.GetComponent<CardDetialPanel>().index.Clear();
                CardDetialPanel.GetComponent<CardDetialPanel>().index.Add(index);
            }
        });
    }
}
/// <summary>
/// 课本信息
/// </summary>
public class CardBookInfo {
    //课本名称
    public string BookName;
    //课本id
    public string BookId;
    //是否拥有此课本
    public string HavingBook;
    //课本分类id
    public string CategoryId;
    //课本分类名称
    public string CategoryName;
    //该科目平台信息
    public List<string> Platform;
}
