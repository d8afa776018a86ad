/*
 * Controls a navigation panel with top, left and right widgets: HandleTop_, HandleLeft_ and
 * HandleRight_ snap a widget between a shown position and its stored initial offset,
 * ResetAllWidget returns the left one, and SetblackBoardLabel writes the blackboard caption.
 * Button listeners are attached in Start, and the mask object is hidden each time the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NavWidgetPhysics : MonoBehaviour
{
    public GameObject topWidget;
    public GameObject leftWidget;
    public GameObject rightWidget;

    [SerializeField]
    private GameObject topPoint;
    [SerializeField]
    private GameObject leftPoint;
    [SerializeField]
    private GameObject rightPoint;
    [SerializeField]
    private GameObject rightPoint2;

    public Button backBtn;
    public Button preBtn;
    public Button nextBtn;
    private float moveTime = 0.3f;
    /// <summary>
    /// Rest positions the widgets snap back to with type 1; type 0 uses the fixed positions written
    /// in each handler.
    /// </summary>
    private Vector3 initRightPos = new Vector3(500f, 0f, 0f);
    private Vector3 initLeftPos = new Vector3(-370f, 0f, 0f);
    private Vector3 initTopPos = new Vector3(0f, 100f, 0f);
    private float offsetNum = 50f;

    private Tweener rightTweener;
    private Tweener leftTweener;
    private Tweener topTweener;

    public Text blackboradLabel;
    public GameObject MaskGO;

    /// <summary>
    /// Runs on every enable, not only the first, so the mask starts hidden each time the panel
    /// reappears.
    /// </summary>
    private void OnEnable() {
        MaskGO.SetActive(false);
    }


    private void Start()
    {
        backBtn.onClick.AddListener(() =>
        {
            BackBtnClick();
        });

        preBtn.onClick.AddListener(() =>
        {
            PreBtnClick();
        });

        nextBtn.onClick.AddListener(() =>
        {
            NextBtnClick();
        });
    }

    public void HandleTop(int type, Vector3 pos, Vector2 mousePos)
    {

    }

    public void HandleLeft(int type, Vector3 pos, Vector2 mousePos)
    {
    }

    public void HandleRight(int type, Vector3 pos, Vector2 mousePos)
    {
    }


    public void HandleTop_(int type)
    {
        if (type == 0)
        {
            topWidget.transform.localPosition = new Vector3(0f, -40f, 0f);
        }
        else if (type == 1)
        {
            topWidget.transform.localPosition = initTopPos;
        }
    }

    public void HandleLeft_(int type)
    {
        if (type == 0)
        {
            leftWidget.transform.localPosition = new Vector3(150f, 0f, 0f);
        }
        else if (type == 1)
        {
            leftWidget.transform.localPosition = initLeftPos;
        }
    }

    /// <summary>
    /// Type 0 places the right widget at (-50, 0, 0), type 1 at initRightPos (500, 0, 0); any other
    /// value leaves it where it is.
    /// </summary>
    public void HandleRight_(int type)
    {
        if (type == 0)
        {
            rightWidget.transform.localPosition = new Vector3(-50f, 0f, 0f);
        }
        else if (type == 1)
        {
            rightWidget.transform.localPosition = initRightPos;
        }
    }

    public void BackBtnClick()
    {
        
    }

    public void PreBtnClick()
    {
        
    }

    public void NextBtnClick()
    {
        
    }

    public void InitRight()
    {

    }

    /// <summary>
    /// Only the left widget is reset; top and right keep their current positions.
    /// </summary>
    public void ResetAllWidget()
    {
        leftWidget.transform.localPosition = initLeftPos;
    }

    public void SetblackBoardLabel(string name)
    {
        blackboradLabel.text = name;
    }
}
