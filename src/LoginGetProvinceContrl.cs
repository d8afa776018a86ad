/*
 * Draws one province row in a reusable scroller. The label shows the name, and the button is
 * cleared of earlier listeners on each update and then raises event 601 with this cell's
 * ProvinceItem.
 */
using UnityEngine;
using ReuseScroller;
using UnityEngine.UI;
using System;
using LitJson;

[System.Serializable]
public struct ProvinceItem
{
    public string name;
    public string code;
    public ProvinceItem(string _name, string _code)
    {
        name = _name;
        code = _code;
    }
}

public class ProvinceCell : BaseCell<ProvinceItem>
{
    public Text label;
    public Button button;
    public Image image;

    public override void UpdateContent(ProvinceItem item)
    {
        label.text = item.name;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            EventManager.instance.getSyncListenEventManager.NotifyListenerHasChange<ProvinceItem>(601, item);
        });
    }
}
