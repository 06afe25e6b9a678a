using UnityEngine;

/// <summary>
/// Hides the Windows taskbar when the game starts; NoDevice and Register restore it.
/// </summary>
public class WindowMod : MonoBehaviour
{
    const int SW_HIDE = 0;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int ShowWindow(int hwnd, int nCmdShow);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int FindWindow(string lpClassName, string lpWindowName);

    void Start()
    {
        ShowWindow(FindWindow("Shell_TrayWnd", null), SW_HIDE);
    }
}
