/*
 * Captures ID card photos from the device camera. Awake subscribes to event 714, whose bool
 * chooses which of two capture buttons and preview images is visible. Start asks for webcam
 * permission and streams the first camera into rawImage. Each capture button snapshots the current
 * frame, encodes it as JPG, shows it in its preview and stores it as Base64 in AuthData and in
 * CUserInfoManager's user info. OnDestroy removes the listener and stops and destroys the camera
 * texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UserPanel_camera : BasePanel
{
    /// <summary>
    /// The listener added in Awake must be removed in OnDestroy with the same id and handler.
    /// </summary>
    private const int OpenIDCardTypeEventId = 714;

    public RawImage rawImage;
    public Button button_TakePhoto1;
    public Button button_TakePhoto2;
    public Button Exit;
    public RawImage TempImg01;
    public RawImage TempImg02;
    public Button Btn_retrunArrow;

    WebCamTexture webCamTexture;
    private byte[] imageBytes2;
    private UserAuthenticationData AuthData = new UserAuthenticationData();

    protected override void Awake()
    {
        base.Awake();
        Singleton<EventMgr>.GetInst().AddEventListener<bool>(OpenIDCardTypeEventId, OpenIDCardType);
    }

    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(OpenIDCardTypeEventId, OpenIDCardType);
        if (webCamTexture != null)
        {
            webCamTexture.Stop();
            Destroy(webCamTexture);
        }
    }

    protected override void Start()
    {
        StartCoroutine("OpenCamera");

        button_TakePhoto1.onClick.AddListener(TakePhotoAndSaveImage_Button1);
        button_TakePhoto2.onClick.AddListener(TakePhotoAndSaveImage_Button2);
        Btn_retrunArrow.onClick.AddListener(CloseUserPanel_camera);
        Exit.onClick.AddListener(retrunArrow);      
    }

    /// <summary>
    /// 切换身份证类型
    /// </summary>
    /// <param name="value"></param>
    private void OpenIDCardType(bool value)
    {
        // true shows button 1 and preview 1 and hides slot 2; false does the reverse, so only one
        // slot is usable at a time.
        button_TakePhoto1.gameObject.SetActive(value);
        button_TakePhoto2.gameObject.SetActive(!value);

        TempImg01.gameObject.SetActive(value);
        TempImg02.gameObject.SetActive(!value);
    }

    /// <summary>
    /// 返回上一个面板
    /// </summary>
    private void retrunArrow()
    {
        MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
    }

    IEnumerator OpenCamera()
    {
        // If permission is denied or no camera exists, webCamTexture stays null and
        // TakePhotoAndSaveImage returns without doing anything.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices != null && devices.Length > 0)
            {
                string deviceName = devices[0].name;
                //初始化摄像头纹理
                webCamTexture = new WebCamTexture(deviceName, Screen.width, Screen.height);
                // The real frame size can differ from the requested screen size, which is why the
                // capture reads tex.width and tex.height.
                webCamTexture.Play();
                rawImage.texture = webCamTexture;
            }
        }
    }

    private void TakePhotoAndSaveImage_Button1()
    {
        TakePhotoAndSaveImage(webCamTexture, 1);
    }

    private void TakePhotoAndSaveImage_Button2()
    {
        TakePhotoAndSaveImage(webCamTexture, 2);
    }

    //base64
    private string ImageToBase64(byte[] buffers)
    {
        return System.Convert.ToBase64String(buffers);
    }

    /// <summary>
    /// 拍照保存
    /// </summary>
    /// <param name="tex"></param>
    private void TakePhotoAndSaveImage(WebCamTexture tex, int id)
    {
        if (tex == null)
        {
            return;
        }

        //将摄像头截图 和 截取的图片当成一个2维的纹理处理
        Texture2D texture2D = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, true);

        //将图片信息写入Texture2D的数组里面
        texture2D.SetPixels32(tex.GetPixels32());


        // Apply uploads the pixels to the GPU so the preview RawImage can show the capture.
        texture2D.Apply();
        //编码数据为JPG
        byte[] imageBytes = texture2D.EncodeToJPG();

        //保存数据到像素序列
        if (imageBytes != null && imageBytes.Length != 0)
        {
            // id 1 fills slot 1 and id 2 fills slot 2. Any other id encodes the image but stores
            // nothing.
            if (id == 1)
            {
                TempImg01.texture = texture2D;
                AuthData.IDcard01 = ImageToBase64(imageBytes);
                // The same bytes go to both AuthData and the shared user info, so later code can
                // read the capture from either.
                CUserInfoManager.instance.m_UserInfo.m_idCard01 = ImageToBase64(imageBytes);
            }
            if (id == 2)
            {
                imageBytes2 = imageBytes;
                TempImg02.texture = texture2D;
                AuthData.IDcard02 = ImageToBase64(imageBytes2);
                CUserInfoManager.instance.m_UserInfo.m_idCard02 = ImageToBase64(imageBytes2);
            }
        }
    }

    public void CloseUserPanel_camera()
    {
        MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
    }
}
