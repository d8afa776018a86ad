/*
 * Plays every clip on the attached legacy Animation component in turn, then reveals the two
 * assigned objects and hides this one. Init must be called first: it collects the clip names and
 * starts the coroutine, which cross-fades to each clip and waits that clip's length before moving
 * on. ShowUI and ShowGameObject each activate their target if one is assigned, then deactivate
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 播放动画
/// </summary>
[XLua.LuaCallCSharp]
public class AnimationPlay : MonoBehaviour
{
    Animation ani;
    List<string> list;

    [SerializeField]
    GameObject game_UIMsg;
    [SerializeField]
    GameObject game_OBJMsg;
    public void Init()
    {
        ani = this.GetComponent<Animation>();
        list = new List<string>();
        foreach (AnimationState item in ani)
        {
            list.Add(item.name);
        }
        StartCoroutine(PlayAnima());
    }

    IEnumerator PlayAnima()
    {
        foreach (string item in list)
        {
            ani.CrossFade(item);
            yield return new WaitForSeconds(ani.GetClip(item).length);
            // The check is by name, so both reveal methods run only after the wait for the final
            // clip has finished.
            if (item.CompareTo(list[list.Count - 1]) == 0)
            {
                ShowUI();
                ShowGameObject();
            }
        }
    }

    void ShowUI()
    {
        if (game_UIMsg != null)
        {
            game_UIMsg.gameObject.SetActive(true);
        }
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 显示动作
    /// </summary>
    public void ShowGameObject()
    {
        if (game_OBJMsg != null)
        {
            game_OBJMsg.gameObject.SetActive(true);
        }
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }


}
