using UnityEngine;

/// <summary>
/// One item on the A side of the sort exercise: the piece that is dropped onto a
/// CKnowledgeSortItemB.
/// </summary>
public class CKnowledgeSortItemA : MonoBehaviour
{
}
