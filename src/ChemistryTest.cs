using UnityEngine;

/// <summary>
/// Holds a scene object in the inspector; Start and Update do nothing.
/// </summary>
public class ChemistryTest : MonoBehaviour
{
    public GameObject target;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
