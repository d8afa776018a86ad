using UnityEngine;

/// <summary>
/// A camera control part that keeps an object in view.
/// </summary>
public interface IWatchTaget
{
    void SetWatchTagetObject(Vector3 targetBias, GameObject target);
}
