using UnityEngine;

/// <summary>
/// Marker for the colliders that send a dragged Demo target back to where it was dropped from
/// when it is released while touching them.
/// </summary>
public class CColliderModel : MonoBehaviour
{
}
