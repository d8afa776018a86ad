/*
 * A pager that resets its state before each base initialization.
 */
using UnityEngine;

public class SRectPageHomeBook : SRectPage
{
    public override void Init(System.Action<int> callback = null)
    {
        OnReset();
        base.Init(callback);
    }
}
