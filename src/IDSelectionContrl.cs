/*
 * Fills a reusable scroller with IDItem entries read from a JSON reply and reports the clicked
 * entry through event 603 on the shared EventManager. IDController adds nothing in Start beyond
 * base setup, so ResolverJson is what supplies the data.
 */
using System.Collections.Generic;
using UnityEngine;
using ReuseScroller;
using UnityEngine.UI;
using LitJson;

[System.Serializable]
public struct IDItem
{
    public string name;
    public string code;
    public IDItem(string _name,string _code)
    {
        name = _name;
        code = _code;
    }
}
public class IDCell : BaseCell<IDItem>
{
    public Text label;
    public Button button;

    public override void UpdateContent(IDItem item)
    {
        label.text = item.name;
        // A cell can be updated more than once, so earlier listeners are removed first; otherwise
        // one click would also report items the cell showed before.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            EventManager.instance.getSyncListenEventManager.NotifyListenerHasChange<IDItem>(603, item);
        });
    }
}
public class IDController : BaseController<IDItem>
{
    public string pCode = "";
    protected override void Start()
    {
        base.Start();
    }

    protected override float GetCellSize(int index)
    {
        return defaultCellSize;
    }

    /// <summary>
    /// Left empty, so the base class's OnEnable behaviour does not run for this controller.
    /// </summary>
    protected override void OnEnable()
    {
    }

    /// <summary>
    /// Reads the "data" array, taking "SystemName" as name and "Id" as code for each element in
    /// order. An empty array gives an empty list, and the result replaces CellData.
    /// </summary>
    public void ResolverJson(JsonData jsonData)
    {
        int count = jsonData["data"].Count;
        JsonData datas = jsonData["data"];
        List<IDItem> IDData = new List<IDItem>();
        for (int i=0;i<=count-1;i++)
        {
            JsonData tempJsonData = datas[i];
            IDData.Add(new IDItem(tempJsonData["SystemName"].ToString(), tempJsonData["Id"].ToString()));
        }
        CellData = IDData;
    }
}
