/*
 * Adds a click handler to this object's Button when Start runs. The handler first resets the
 * scrollbar of the ExperimentPanel on parent, if parent has one. It then asks UIMgr to close
 * "SportLabelContent" on the MID layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnClose : MonoBehaviour {
    private Button btnExit;
    public Transform parent;
    void Start()
    {
        if (btnExit == null)
        {
            btnExit = GetComponent<Button>();
        }
        btnExit.onClick.AddListener(() =>
        {
                //点击关闭，将界面拉至顶端，保证之后打开的运动标签类的滚动组件功能正常
                if (parent.GetComponent<ExperimentPanel>()!=null)
            {
                parent.GetComponent<ExperimentPanel>().scrollView.value = 1f;
            }
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("SportLabelContent", UILAYER.MID);
        });
    }


}
