/*
 * Shows one message in two Text components and hides its object one second after each time it is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgTip : MonoBehaviour
{
    public Text textParent;
    public Text textChild;

    public void InitMsgTip(string s)
    {
        textParent.text = textChild.text = s;
    }

    private void OnEnable()
    {
        StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(1);
        this.gameObject.SetActive(false);
    }
}
