/*
 * Shows one reusable hint bubble at a given position and hides it two seconds later, counted down
 * in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegTips : MonoSingleton<RegTips>
{
    [SerializeField]
    private Text tTpis;
    [SerializeField]
    private GameObject content;
    private float showTime = 0;
    private void Awake()
    {
        content.SetActive(false);
    }
    private void Update()
    {
        if (showTime > 0)
        {
            showTime -= Time.deltaTime;
            if (showTime <= 0)
            {
                content.SetActive(false);
            }
        }
    }

    public void ShowTips(string txt, Vector3 pos)
    {
        content.SetActive(true);
        tTpis.text = txt;
        content.transform.localPosition = pos;
        // Rebuilds the layout now, so the bubble's size fits the new text in this same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
        showTime = 2;
    }

    public void Hide()
    {
        tTpis.text = "";
        content.SetActive(false);
        // Zeroing the timer stops Update from counting down for a bubble that is already hidden.
        showTime = 0;
    }
}
