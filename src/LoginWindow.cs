/*
 * Two inspector buttons, neither checking the network: login pushes the register panel, closes the
 * mid-layer "LoginPlane" and destroys this object, while skip pushes the home panel and destroys
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginWindow : BasePanel
{
    public Button loginButton;
    public Button skipButton;
    void Start()
    {
        loginButton.onClick.AddListener(() =>
        {
            Debug.LogError("1111");
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.RegisterPanelStr);
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("LoginPlane",UILAYER.MID);
            Destroy(gameObject);
        });
        skipButton.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
            Destroy(gameObject);
        });
    }
}
