/*
 * When the button is clicked, requests JSON for m_CurrKID through the post manager and parses the
 * nested U3DJson string in the reply, taking its Base node.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
public class TestGetJosn : MonoBehaviour {

    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {

            Singleton<PostMgr>.GetInst().GetJsonData(CUserInfoManager.instance.m_CurrKID, ResolverJsonData);
        });
    }

    // Update is called once per frame
    void Update () {
		
	}
   void ResolverJsonData(JsonData json)
    {
        // The U3DJson field holds JSON text, so JsonMapper parses it a second time before Base is
        // read.
        JsonData s= JsonMapper.ToObject(json["data"]["U3DJson"].ObjToString())["Base"];
    }
}
