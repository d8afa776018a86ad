/*
 * Shows exactly one randomly chosen child of panrentTransfrom each time the object is enabled.
 * Awake caches the children in order; OnEnable hides them all, then activates the picked one and
 * stores its index in indexModel.
 */
using UnityEngine;
using KnowledgeBase;
using UnityEngine.UI;


/// <summary>
/// 随机模型
/// </summary>
public class RandomModel : MonoBehaviour
{
    /// <summary>
    /// 父物体拼图的数量
    /// </summary>
    public Transform panrentTransfrom;

    /// <summary>
    /// 子物体的列表
    /// </summary>
    GameObject[] m_model;

    /// <summary>
    /// 拼图序号
    /// </summary>
    public int indexModel = -1;
    private void Awake()
    {
        //对应管理物体数量
        m_model = new GameObject[panrentTransfrom.childCount];

        for (int i = 0; i < m_model.Length; i++)
        {
            m_model[i] = panrentTransfrom.GetChild(i).gameObject;
        }
    }
    //物体随机产生
    private void OnEnable()
    {
        for (int i = 0; i < m_model.Length; i++)
        {
            m_model[i].SetActive(false);
        }

        // Integer Random.Range excludes the upper bound, giving 0 to 4, so at least five children
        // are required.
        indexModel = Random.Range(0, 5);
        m_model[indexModel].SetActive(true);



    }


}
