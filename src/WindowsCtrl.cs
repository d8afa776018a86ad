/*
 * Wraps user32 calls that minimise or maximise the foreground window and retitle this process's
 * window, returning early when not on Windows. AppWindowText finds its window by enumerating
 * top-level windows until one belongs to the current process id, and keeps that handle in
 * myWindowHandle__.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;


public class WindowsCtrl
{
	
    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    public static extern bool ShowWindow(System.IntPtr hwnd, int nCmdShow);
    // 返回前台窗口  
    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    public static extern System.IntPtr GetForegroundWindow();
    
    private const int SW_SHOWMINIMIZED = 2;
    private const int SW_SHOWMAXIMIZED = 3;
    private const int SW_SHOWRESTORE = 1;
    
    [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
    static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);

    //设置不可用
    [DllImport("user32.dll")]
    private static extern bool EnableWindow(System.IntPtr hwnd, bool enable);

    [DllImport("user32.dll")]
    private static extern bool MoveWindow(System.IntPtr handle,int x,int y,int width,int height,bool redraw);
    [DllImport("user32", CharSet = CharSet.Unicode)]
    private static extern bool SetWindowTextW(System.IntPtr hwnd, string title);
    // 系统
    [DllImport("user32")]
    static extern int EnumWindows(EnumWindowsCallBack lpEnumFunc, System.IntPtr lParam);
    [DllImport("user32")]
    private static extern uint GetWindowThreadProcessId(System.IntPtr hWnd, ref System.IntPtr lpdwProcessId);
    private delegate bool EnumWindowsCallBack(System.IntPtr hwnd, System.IntPtr lParam);
    static System.IntPtr myWindowHandle__;
    
    // 外部按钮及功能
	// 最小窗口
	public static void AppMinSize()
    {
        // Off Windows there is no user32: the host's window manager keeps the window.
        if (!OperatingSystem.IsWindows()) return;
        // Acts on whichever window has focus, which need not be this application's.
        ShowWindow(GetForegroundWindow(), SW_SHOWMINIMIZED);
    }
    // 最大窗口
    public static void AppMaxSize()
    {
        if (!OperatingSystem.IsWindows()) return;
        ShowWindow(GetForegroundWindow(), SW_SHOWMAXIMIZED);
    }
	
	static bool EnumWindCallback(System.IntPtr hwnd, System.IntPtr lParam)
	{
		System.IntPtr nProcessId = System.IntPtr.Zero;
		GetWindowThreadProcessId(hwnd, ref nProcessId);
		// Returning false stops the enumeration at the first window owned by the process.
		if (nProcessId == lParam) { myWindowHandle__ = hwnd; return false; }
		return true;
	}

	public static void AppWindowText(string text)
	{
		if (!OperatingSystem.IsWindows()) return;
		// The process id is passed through lParam as an IntPtr, so the callback can compare it
		// with each window's owner.
		System.IntPtr hWnd = (System.IntPtr)(Process.GetCurrentProcess().Id);
		EnumWindows(new EnumWindowsCallBack(EnumWindCallback), hWnd);
		// If no window matches, myWindowHandle__ keeps its previous value, which is zero before
		// any match.
		SetWindowTextW(myWindowHandle__, text);
	}
	
}
