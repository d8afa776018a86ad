using UnityEngine.UI;

/// <summary>
/// 播放/暂停开关: a Toggle whose state can also be set without telling its listeners, for when
/// the owner updates the matching images and texts itself.
/// </summary>
public class MyToggle : Toggle
{
    /// <summary>
    /// The same state as isOn, but setting it raises no onValueChanged.
    /// </summary>
    public bool IsOn
    {
        get { return isOn; }
        set { SetIsOnWithoutNotify(value); }
    }
}
