using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card's book detail: which of the card's books is chosen.
/// </summary>
public class CardDetialPanel : MonoBehaviour
{
    public List<int> index = new List<int>();
}
