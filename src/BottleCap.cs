using UnityEngine;

/// <summary>
/// The stopper of a wide-mouth bottle. Lifting it takes it off the bottle (the bottle moves it to
/// its own parent through StartMoveCallback); letting go puts it back on the bottle in its closed
/// pose (EndMoveCallback returns it under the bottle). When its bottle gave it a collider id, each
/// lift also sends that id as a chemistry event, so scripted objects waiting for the bottle to be
/// opened can react.
/// </summary>
public class BottleCap : CKChemistryBaseItem
{
    private string m_CapColliderID = string.Empty;
    private Vector3 m_ClosedLocalPos;
    private Quaternion m_ClosedLocalRot;

    protected override void Init()
    {
        base.Init();
        // The cap starts seated on its bottle, so this is the closed pose relative to the bottle.
        m_ClosedLocalPos = cachedTransform.localPosition;
        m_ClosedLocalRot = cachedTransform.localRotation;
    }

    /// <summary>
    /// The name the bottle gave the cap's collider.
    /// </summary>
    public void SetCapColliderID(string id)
    {
        m_CapColliderID = id;
    }

    public override void StartMove()
    {
        base.StartMove();
        if (!string.IsNullOrEmpty(m_CapColliderID))
        {
            CKEventManager.instance.NotifyChemistryListener(m_CapColliderID);
        }
    }

    public override void EndMove()
    {
        PutBack();
    }

    public override void OnReset()
    {
        base.OnReset();
        PutBack();
    }

    /// <summary>
    /// Seats the cap on its bottle again.
    /// </summary>
    private void PutBack()
    {
        EndMoveCallback?.Invoke();
        cachedTransform.localPosition = m_ClosedLocalPos;
        cachedTransform.localRotation = m_ClosedLocalRot;
    }
}
