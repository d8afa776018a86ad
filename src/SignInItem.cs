/*
 * One day cell of the sign-in strip. It shows the day number with its suffix in the active or
 * inactive color, and shows the check image only when active.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInItem : MonoBehaviour
{
	public Text dateText;
    public Image activeImg;
    public Color activeColor = Color.black;
    public Color deActiveColor = Color.grey;

	void Start ()
    {
		
	}
    
    public void Init(int index_, bool isActive_)
    {
        dateText.text = string.Format("{0}天", index_);
        dateText.color = isActive_ ? activeColor : deActiveColor;
        activeImg.gameObject.SetActive(isActive_);
    }
}
