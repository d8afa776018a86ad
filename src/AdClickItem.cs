/*
 * Shows a clickable ad marker whose image swaps between a highlighted and a normal sprite, each
 * shown at its native size. Init sets the id and the state, while ChangeState sets only the state.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdClickItem : MonoBehaviour
{
    public Sprite HighLightSprite;
    public Button m_Button;

    public Sprite NormalSprite;

    private Image m_Image;
    private int m_Id;

    public int Id => m_Id;

    private void Awake()
    {
        m_Button = m_Button == null ? m_Button = GetComponent<Button>() : m_Button;
        m_Image = m_Button.GetComponent<Image>();

        // The lambda reads m_Id when the click happens, so it sends whatever id the latest Init
        // set.
        m_Button.onClick.AddListener(() => { Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.HomeAdImageClick, m_Id); });
    }

    public void Init(int id, bool isHighLight)
    {
        m_Id = id;
        m_Image.sprite = isHighLight ? HighLightSprite : NormalSprite;
        m_Image.SetNativeSize();
    }

    public void ChangeState(bool isHighLight)
    {
        m_Image.sprite = isHighLight ? HighLightSprite : NormalSprite;
        m_Image.SetNativeSize();
    }
}
