/*
 * Declares a reusable-scroller cell with one button, bound to a serializable struct that carries a
 * district id and a display name.
 */
using UnityEngine;
using UnityEngine.UI;

using ReuseScroller;

public class UserLocationCell : BaseCell<UserLocationItem>
{
    public Button button;

    public override void UpdateContent(UserLocationItem item)
    {
       
    }
}
[System.Serializable]
public struct UserLocationItem
{
    public string districtId;
    public string districtName;

    public UserLocationItem(string _districtId, string _districtName)
    {
        this.districtId = _districtId;
        this.districtName = _districtName;
    }
}
