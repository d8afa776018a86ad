/*
 * Confirms a cache clear. Cancel closes the mid-layer window "ClearPanel_window". Apply clears the
 * cache, swaps the prompt for a completion image and closes the same window one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserPanel_ClearCache : MonoBehaviour
{
    public Button btn_Cancel;
    public Button btn_Apply;
    public GameObject bg_WindowsImg;
    public GameObject bg_completeImg;
    // Use this for initialization
    void Start()
    {
        bg_completeImg.SetActive(false);
        btn_Cancel.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("ClearPanel_window", UILAYER.MID);
        });

        btn_Apply.onClick.AddListener(() =>
        {
            Utils.ClearCache(false);
            bg_WindowsImg.SetActive(false);
            bg_completeImg.SetActive(true);
            // Invoke finds the method by its name string, so renaming ComClearTips would stop the
            // delayed close.
            Invoke("ComClearTips", 1);
        });
    }

    private void ComClearTips()
    {
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("ClearPanel_window", UILAYER.MID);
    }
}
