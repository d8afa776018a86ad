/*
 * Holds a private loader that takes the knowledge window prefab from Resources, places a copy
 * under this object's transform and gives the copy a fixed name.
 */
using UnityEngine;

public class CKnowledgePointWindowScience : MonoBehaviour {

    void Awake()
    {

    }

	// Use this for initialization
	void Start () {
		
	}

    private void AddKnowledgeWindow()
    {
        GameObject targetdaoju = Resources.Load("UI/KnowleageWindow") as GameObject;

        // A missing resource means nothing is created.
        if (targetdaoju != null)
        {
            targetdaoju = (GameObject)Instantiate(targetdaoju, this.transform);
            targetdaoju.name = "KnowleageWindow";
        }

    }
}
