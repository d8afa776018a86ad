/*
 * Shows a tip text and hides it one second after each enable, using a coroutine started again in
 * every OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadError : MonoBehaviour
{
    public Text mText;

    public void Init(string tipname)
    {
        mText.text = tipname;
    }

    private void OnEnable()
    {
        StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
