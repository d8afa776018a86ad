/*
 * Shows a lesson summary that switches between a first view with a window and a second view sized
 * to the screen width; the second view's own button switches back. Init sizes the image and hides
 * the panel, and OnActive shows the panel again starting on the first view.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKSPecialChemistrySummaryPanel : MonoBehaviour
{
    [SerializeField]
    Button m_ShowBtn;

    [SerializeField]
    GameObject m_Summary_1;
    [SerializeField]
    GameObject m_Summary_2;
    [SerializeField]
    GameObject m_Window;
    [SerializeField]
    RectTransform m_FullScreenImage;
    [SerializeField]
    RectTransform m_Content;

    Button m_FullScreenBtn;

    public Canvas canvas;

    void Awake()
    {
        m_ShowBtn.onClick.AddListener(()=> 
        {
            m_Summary_1.SetActive(false);
            m_Summary_2.SetActive(true);
            m_Window.SetActive(false);
        });

        // m_Summary_2 must carry a Button component, or the next line throws.
        m_FullScreenBtn = m_Summary_2.GetComponent<Button>();
        m_FullScreenBtn.onClick.AddListener(() =>
        {
            m_Summary_1.SetActive(true);
            m_Summary_2.SetActive(false);
            m_Window.SetActive(true);
        });
    }

    void Start()
    {

    }

    public void Init(string path)
    {
        float height = 2048f;
        float width = 1047f;

        float scale = height / width;

        // The height is the screen width times 1047/2048, converted to canvas units. For example,
        // a 1920-pixel-wide screen at scale factor 1 gives about 981.6.
        float panelHeight = Screen.width / scale / canvas.scaleFactor;
        m_FullScreenImage.sizeDelta = new Vector2(0, panelHeight);
        m_Content.sizeDelta = new Vector2(0, panelHeight);

        // The layout is rebuilt here, while the object is still active, before the panel is
        // hidden.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Content);
        gameObject.SetActive(false);
    }

    public void OnActive(bool isActive)
    {
        gameObject.SetActive(isActive);
        if (isActive)
        {
            m_Summary_1.SetActive(true);
            m_Summary_2.SetActive(false);
        }
    }
}
