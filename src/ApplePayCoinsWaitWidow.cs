/*
 * Declares a component whose empty Start gives it no runtime behaviour.
 */
using DG.Tweening;
using UnityEngine;

public class ApplePayCoinsWaitWidow : MonoBehaviour
{
    void Start()
    {
    }
}
