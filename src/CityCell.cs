/*
 * Shows one city name in a recycled scroll cell and broadcasts the whole item as a SelectCity
 * event when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct CityItem
{
    public string name;
    public string code;
    public CityItem(string _name, string _code)
    {
        name = _name;
        code = _code;
    }
}
public class CityCell : ReuseScroller.BaseCell<CityItem>
{
    public Text label;
    public Button button;

    public override void UpdateContent(CityItem item)
    {
        label.text = item.name;
        // Cells are reused for other items, so the old listeners must go, or one click would also
        // send the cities shown before.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            EventManager.instance.getSyncListenEventManager.NotifyListenerHasChange((int)BaseEventID.SelectCity, item);
        }
            );
    }

}
