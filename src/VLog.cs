/*
 * Logs messages wrapped in a rich-text color tag; LogError only tints them red and still calls
 * Debug.Log.
 */
using UnityEngine;

public class VLog
{ 
	public static void LogError(object msg)
	{
		Log(msg, Color.red);
	}
	public static void Log(object msg)
	{
		Log(msg, Color.white);
	}
	public static void Log(object msg, Color color)
	{
		string c = ColorUtility.ToHtmlStringRGB(color);
		string beg = "<color=#{0}>";
		string end = "</color>";
		
		msg = string.Format(beg, c) + msg.ToString() + end;
        Debug.Log(msg);
	}
}
