/*
 * Calls a Java method named Switch on the current Android activity and shows text sent back to it.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class unitySendInfoAndroid : MonoBehaviour
{
	public Text TextShow;
	public void CallAndroidShow()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("Switch");
	}
	public void ShowText(string message)
	{
		TextShow.text = "Show" + message;
	}
}
