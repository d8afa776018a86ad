using UnityEngine;


/// <summary>
/// Empty behaviour; it has no fields or logic.
/// </summary>
public class CKRay : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
