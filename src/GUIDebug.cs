/*
 * Draws an on-screen debug overlay that persists across scene loads: a row of buttons at the
 * top-left, plus a draggable window showing captured log text when the console is shown. Log
 * capture follows the shown state. OnEnable registers HandleLog before Start runs, and Start's
 * ToggleShow(bShow) then unregisters it if the console starts hidden.
 */
using UnityEngine;
using vcexunity;

public class GUIDebug : MonoBehaviour
{
	public bool bShow = false;
	public Rect windowRect0 = new Rect(80, 100, 420, 366);

	public string mSzLog = "";

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		ToggleShow(bShow);
	}

	void OnEnable()
	{
		Application.RegisterLogCallback(HandleLog);
	}

	void OnDisable()
	{
		Application.RegisterLogCallback(null);
	}

	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		// Each message is prepended, so the newest entry appears at the top of the text area.
		mSzLog = string.Format("{0}\n{1}\n\n", logString, stackTrace) + mSzLog;
	}

	void DoMyWindow(int windowID)
	{
		if (GUI.Button(new Rect(20, 20, 80, 20), "Add"))
		{
			// The test line is appended at the end, unlike log messages, which go on top.
			mSzLog += "Hello!!\n";
		}
		if (GUI.Button(new Rect(120, 20, 80, 20), "Clear"))
		{
			mSzLog = "";
		}
		GUI.TextArea(new Rect(20, 50, 380, 300), mSzLog);
		// The drag rect is larger than the 420x366 window, so any point inside the window acts as
		// the drag handle.
		GUI.DragWindow(new Rect(0, 0, 600, 480));
	}

	void ToggleShow(bool toggle)
	{
		bShow = toggle;
		if (bShow)
		{
			OnEnable();
		}
		else
		{
			OnDisable();
		}
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 100, 100), "Console"))
		{
			// Toggling also switches log capture on or off through OnEnable and OnDisable, so
			// messages logged while hidden are not recorded.
			ToggleShow(!bShow);
		}
		if (GUI.Button(new Rect(100, 0, 100, 100), "Drag"))
		{
			// Looks up a child by path under the instantiated prefab named here and flips its
			// active state; the next two buttons do the same for sibling objects.
			var GO = GameObject.Find("pfbKGeography(Clone)").transform.Find("uis/game/DragToRightPlace").gameObject;
			GO.SetActive(!GO.activeSelf);
		}

		if (GUI.Button(new Rect(200, 0, 100, 100), "AllClick"))
		{
			var GO = GameObject.Find("pfbKGeography(Clone)").transform.Find("uis/game/AllClick").gameObject;
			GO.SetActive(!GO.activeSelf);
		}
		if (GUI.Button(new Rect(300, 0, 100, 100), "OrderClick"))
		{
			var GO = GameObject.Find("pfbKGeography(Clone)").transform.Find("uis/game/OrderClick").gameObject;
			GO.SetActive(!GO.activeSelf);
		}

		if (bShow)
		{
			// Assigning the returned rect back keeps the dragged position from frame to frame.
			windowRect0 = GUI.Window(0, windowRect0, DoMyWindow, "Draggable Window");
		}
	}
}
