/*
 * Two click handlers match a 3D object under the mouse with a UI element. On each left-button
 * release, a ray is cast from the scene object named ModelCamera. GeoRayClassify accepts a hit
 * whose tag equals that of the object CGeoRayClassifyMethod reports under m_canvas, hides it and
 * pops up tips_Txt for about two seconds. GeoRayDicClassify instead looks up a name for the hit
 * object in a map built in Start, compares it with what GetCollider2D returns for UICamera and
 * counts matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class GeoRayClassify : MonoBehaviour
{

    CGeoRayClassifyMethod geoRayClassifyBase = new CGeoRayClassifyMethod();
    public GameObject m_canvas;
    int totalTime = 1;
    public Text tips_Txt;
    int cameraActionType;
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Click();
            // Set on every release, whether or not Click matched anything.
            CKnowledgeManager.instance.ckCameraActionType = 1;
        }
    }

    //单击完成碰撞分类原案
    void Click()
    {
        Ray ray = GameObject.Find("ModelCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;
        if (geoRayClassifyBase.GetOverUI(m_canvas) != null && Physics.Raycast(ray, out hitInfo))
        {
            if (hitInfo.collider.tag.Equals(geoRayClassifyBase.GetOverUI(m_canvas).tag))
            { 
                Debug.LogError("hitInfo--" + hitInfo.collider.gameObject.name + "GetOverUI--" + geoRayClassifyBase.GetOverUI(m_canvas).tag);
                hitInfo.collider.gameObject.SetActive(false);
                SuccessDrag();
            }

        }
    }
    void SuccessDrag()
    {
        tips_Txt.gameObject.SetActive(true);
        // Starting from zero scale makes the 0.3 s tween grow the text into view.
        tips_Txt.transform.localScale = Vector3.zero;
        tips_Txt.transform.DOScale(Vector3.one, 0.3f);
        StartCoroutine(CountDown());
    }
    IEnumerator CountDown()
    {
        // With totalTime at 1 the loop waits once at 1 and once at 0, so the tips stay up about
        // two seconds before shrinking.
        totalTime = 1;
        while (totalTime >= 0)
        {
            yield return new WaitForSeconds(1);
            totalTime--;
        }
        totalTime = 1;
        tips_Txt.transform.DOScale(Vector3.zero, 0.3f).OnComplete(() => {

            tips_Txt.gameObject.SetActive(false);
        });
    }
}
[Serializable]
public class Classify_string
{
    public string name;
    public GameObject value;
}

public class GeoRayDicClassify : MonoBehaviour
{

    CGeoRayClassifyMethod m_geoRayClassifyBase = new CGeoRayClassifyMethod();
    Dictionary<GameObject, string> m_DicClassify = new Dictionary<GameObject, string>();
    public GameObject m_canvas;
    public Classify_string[] classify_Strings;
    int count;
    void Start()
    {
        for (int i = 0; i < classify_Strings.Length; i++)
        {
            Debug.LogError(i);
            // Add throws if two entries share the same GameObject.
            m_DicClassify.Add(classify_Strings[i].value, classify_Strings[i].name);

        }
    }
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Click();
        }
    }
    //单击完成碰撞分类原案
    void Click()
    {
        Ray ray = GameObject.Find("ModelCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;
        if (m_geoRayClassifyBase.GetCollider2D("UICamera") != null && Physics.Raycast(ray, out hitInfo))
        {
            // The indexer throws if the hit object is not listed in classify_Strings.
            Debug.LogError(m_DicClassify[hitInfo.collider.gameObject]);
            if (m_DicClassify[hitInfo.collider.gameObject].Equals(m_geoRayClassifyBase.GetCollider2D("UICamera")))
            {
                hitInfo.collider.gameObject.SetActive(false);
                count++;
            }
            // Checked after every hit, so once all entries are matched the message is logged on
            // each later hit too.
            if (count >= classify_Strings.Length)
            {
                Debug.LogError("完成");
            }
        }
    }
}
