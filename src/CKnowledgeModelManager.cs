/*
 * Loads models from asset bundles into empty container objects parented under this component, in
 * variants for general, sports, physics and science content. Each variant creates a container
 * holding a CKModel, named after the info's id, and requests the bundle from CKnowledgeABManager.
 * When the bundle arrives, the named asset is instantiated as a child, given the info's default
 * position, rotation and scale, and passed to CKModel.InitModel, and an event is raised.
 * m_ModelTarget records the containers so ClearModel can destroy them. Physics bundles are kept in
 * m_AssetBundlesPhysics until ClearModel unloads them for knowledge type "3".
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CKnowledgeModelManager : MonoBehaviour
{
    public List<GameObject> m_ModelTarget = new List<GameObject>();
    public List<AssetBundle> m_AssetBundlesPhysics = new List<AssetBundle>();

    private CKModelInfo m_CKModelInfo;
    private Action<GameObject> callback;

    /// <summary>
    /// 创建模型
    /// </summary>
    /// <param name="info">模型信息</param>
    /// <param name="action"></param>
    public void CreateModel(CKModelInfo info,Action<GameObject> action)
    {
        callback = action;

        m_CKModelInfo = info;
        
        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);

        CKModel ck = go.AddComponent<CKModel>();
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        // A zero scale keeps the container invisible until its model is attached.
        go.transform.localScale = Vector3.zero;
        go.name = info.m_id.ToString();

        // The caller receives the empty container at once, before its model exists.
        action(go);

        m_ModelTarget.Add(go);

        CKnowledgeABManager.instance.GetAssetBundle(info.m_ModelUrl, info.m_strVersion, (ab) =>
        {
            // In Unity a destroyed container compares equal to null, for example when ClearModel
            // runs before the bundle arrives. The load is then dropped.
            if (go == null)
                return;

            if (ab == null)
            {
                // Failures still raise 3007, the same event as success, so listeners are notified
                // either way.
                DebugHelper.LogError("GetAssetBundle Error : ab == null-->" + info.m_ModelUrl);
                Singleton<EventMgr>.GetInst().EventTrigger(3007);
                return;
            }

            // The scale is read here, forced to one while the model is attached and initialised,
            // then restored. Any scale set on the container in the meantime is therefore kept.
            Vector3 vector3 = go.transform.localScale;

            if (!ab.Contains(info.m_ABName))
            {
                DebugHelper.LogError("GetAssetBundle Error :" + ab.name + " Don`t Contain " + info.m_ABName);
                Singleton<EventMgr>.GetInst().EventTrigger(3007);
                return;
            }

            GameObject model = (GameObject)ab.LoadAsset(info.m_ABName);
            go.transform.localScale = Vector3.one;
            GameObject model_p = UIHelper.AddChild(model, go);
            model_p.name = info.m_ABName;
            model_p.transform.localPosition = info.m_DefaultPosition;
			model_p.transform.localRotation = Quaternion.Euler(info.m_DefaultRotation);
            model_p.transform.localScale = info.m_DefaultScale;
            model_p.SetActive(true);

            ck.InitModel(info, model_p);

            go.transform.localScale = vector3;

            Singleton<EventMgr>.GetInst().EventTrigger(3007);
            return;
        });
    }

    /// <summary>
    /// 清除所有加载出来的模型
    /// </summary>
    public void ClearModel()
    {
        // Going in reverse with DestroyImmediate removes every container during this call, before
        // the list is emptied.
        for (int i = m_ModelTarget.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(m_ModelTarget[i]);
        }
        m_ModelTarget.Clear();

        // Physics bundles are unloaded only for this knowledge type. For other types they stay in
        // m_AssetBundlesPhysics.
        if (CUserInfoManager.instance.m_nCurrKnowledgeType == "3")
        {
            //执行物理实验后执行卸载
            ClearAssetBundlesPhysics();
        }

    }

    /// <summary>
    /// 创建体育器械陈列室模型
    /// </summary>
    /// <param name="info"></param>
    /// <param name="action"></param>
    public void CreateModelForSports(CKModelInfo info, Action<GameObject> action)
    {
        callback = action;

        m_CKModelInfo = info;

        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);

        CKModel ck = go.AddComponent<CKModel>();
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        // Unlike the other variants, this one does not zero the container's scale and does not
        // check whether the container still exists when the bundle arrives.
        go.name = info.m_id.ToString(); 

        action(go);

        m_ModelTarget.Add(go);

        CKnowledgeABManager.instance.GetAssetBundle(info.m_ModelUrl,info.m_strVersion,(ab) =>
        {
            // Failures here raise 3010 instead of 3007, and nothing counts toward modeSportsIndex.
            if (ab == null)
            {
                Debug.LogError("获取ab数据失败");
                Singleton<EventMgr>.GetInst().EventTrigger(3010);
                return;
            }

            // Any exception while building the model is caught, logged and reported as 3010
            // instead of propagating out of the bundle callback.
            try
            {
                Vector3 vector3 = go.transform.localScale;

                GameObject model = (GameObject)ab.LoadAsset(info.m_ABName);
                go.transform.localScale = Vector3.one;
                GameObject model_p = UIHelper.AddChild(model, go);
                Debug.LogError("model - " + model);
                Debug.LogError("info.m_ABName - " + info.m_ABName);
                Debug.LogError("ab - " + ab.name);
                model_p.name = info.m_ABName;
                model_p.transform.localPosition = info.m_DefaultPosition;
                model_p.transform.localRotation = Quaternion.Euler(info.m_DefaultRotation);
                model_p.transform.localScale = info.m_DefaultScale;
                if (model_p.GetComponent<Animation>() != null)
                {
                    // Stops a legacy Animation on the model from playing on its own once the model
                    // is activated.
                    model_p.GetComponent<Animation>().playAutomatically = false;
                }
                model_p.SetActive(true);

                ck.InitModel(info, model_p);

                go.transform.localScale = vector3;

                Singleton<EventMgr>.GetInst().EventTrigger(3007);
                // Only successful loads reach the count.
                CheckModelCount();

            }
            catch (Exception e)
            {

                Debug.LogError(e.Message + "\n" + e.StackTrace);
                Singleton<EventMgr>.GetInst().EventTrigger(3010);
            }

            

           
        });
    }

   

    /// <summary>
    /// 创建模型完成后检测
    /// </summary>
    private void CheckModelCount()
    {
        // Counts finished sports models. For example, with maxSportsIndex at 3, the third success
        // calls HandleCamera with this object. The counter is not reset here.
        CKnowledgeManager.instance.modeSportsIndex +=1;
        if (CKnowledgeManager.instance.modeSportsIndex >= CKnowledgeManager.instance.maxSportsIndex)
        {
            CKnowledgeManager.instance.HandleCamera(this.gameObject); 

        }
    }

    /// <summary>
    /// 卸载物理实验加载的ab
    /// </summary>
    public void ClearAssetBundlesPhysics()
    {
        // Unload(true) also destroys objects loaded from each bundle. Null entries are skipped,
        // and the list is emptied afterwards.
        for (int i = m_AssetBundlesPhysics.Count - 1; i >= 0; i--)
        {
            if (m_AssetBundlesPhysics[i]!=null)
            {
                m_AssetBundlesPhysics[i].Unload(true);
            }
        }
        m_AssetBundlesPhysics.Clear();
    }

    public void CreateModelForPhysics(CKModelInfo info, Action<GameObject> action)
    {
        callback = action;

        m_CKModelInfo = info;

        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);

        CKModel ck = go.AddComponent<CKModel>();
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.zero;
        go.name = info.m_id.ToString();

        action(go);

        m_ModelTarget.Add(go);

        

        CKnowledgeABManager.instance.GetAssetBundle(info.m_ModelUrl, info.m_strVersion, (ab) =>
        {
            if (go == null)
            {
                return;
            }

            if (ab == null)
            {
                DebugHelper.LogError("GetAssetBundle Error : ab == null-->" + info.m_ModelUrl);
                Singleton<EventMgr>.GetInst().EventTrigger(3007);
                return;
            }

            Vector3 vector3 = go.transform.localScale;

            // Every loaded bundle is kept for ClearAssetBundlesPhysics, but physicsLoadABDic
            // records only the first bundle for each model URL.
            m_AssetBundlesPhysics.Add(ab);
            if (!PhysicsKnowledgeManager.instance.physicsLoadABDic.ContainsKey(info.m_ModelUrl))
            {
                PhysicsKnowledgeManager.instance.physicsLoadABDic.Add(info.m_ModelUrl,ab);
            }
           

            GameObject model = (GameObject)ab.LoadAsset(info.m_ABName);
            go.transform.localScale = Vector3.one;
            GameObject model_p = UIHelper.AddChild(model, go);
            model_p.name = info.m_ABName;
            model_p.transform.localPosition = info.m_DefaultPosition;
            model_p.transform.localRotation = Quaternion.Euler(info.m_DefaultRotation);
            model_p.transform.localScale = info.m_DefaultScale;
            //修改动画不自动播放
            if (model_p.GetComponent<Animation>() != null)
            {
                model_p.GetComponent<Animation>().playAutomatically = false;
            }
            model_p.SetActive(true);

            ck.InitModel(info, model_p);

            go.transform.localScale = vector3;

            Singleton<EventMgr>.GetInst().EventTrigger(3007);
            return;
        });
    }

    /// <summary>
    /// 加载小孩科学实验室的模型
    /// </summary>
    /// <param name="info"></param>
    /// <param name="action"></param>
    public void CreateScienceModel(CKModelInfo info, Action<GameObject> action)
    {

        callback = action;

        m_CKModelInfo = info;

        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);

        CKModel ck = go.AddComponent<CKModel>();
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.zero;
        go.name = info.m_id.ToString();

        // Unlike the other variants, this one adds the container to m_ModelTarget and passes it to
        // the action only inside the bundle callback. This happens on every path, failures
        // included, so the caller hears of the container after loading rather than before.
        CKnowledgeABManager.instance.GetAssetBundle(info.m_ModelUrl, info.m_strVersion, (ab) =>
        {
            if (go == null)
            {
                // Even a container that is already destroyed is recorded and handed to the action.
                m_ModelTarget.Add(go);
                action(go);
                return;
            }

            if (ab == null)
            {
                m_ModelTarget.Add(go);
                action(go);
                DebugHelper.LogError("GetAssetBundle Error : ab == null-->" + info.m_ModelUrl);
                Singleton<EventMgr>.GetInst().EventTrigger(3007);
                return;
            }

            Vector3 vector3 = go.transform.localScale;

            if (!ab.Contains(info.m_ABName))
            {
                m_ModelTarget.Add(go);
                action(go);
                DebugHelper.LogError("GetAssetBundle Error :" + ab.name + " Don`t Contain " + info.m_ABName);
                Singleton<EventMgr>.GetInst().EventTrigger(3007);
                return;
            }

            GameObject model = (GameObject)ab.LoadAsset(info.m_ABName);
            go.transform.localScale = Vector3.one;
            GameObject model_p = UIHelper.AddChild(model, go);
            model_p.name = info.m_ABName;
            model_p.transform.localPosition = info.m_DefaultPosition;
            model_p.transform.localRotation = Quaternion.Euler(info.m_DefaultRotation);
            model_p.transform.localScale = info.m_DefaultScale;
            model_p.SetActive(true);

            ck.InitModel(info, model_p);

            go.transform.localScale = vector3;

            // On success the container gets the same registration and action, after its model has
            // been initialised.
            m_ModelTarget.Add(go);
            action(go);
            Singleton<EventMgr>.GetInst().EventTrigger(3007);
            return;
        });

    }


}
