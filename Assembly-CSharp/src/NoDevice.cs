/*
 * Quits the application three seconds after start. When disabled, it asks Windows to restore the
 * taskbar window through user32.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoDevice : MonoBehaviour
{

    /// <summary>
    /// The Win32 ShowWindow command that restores a minimized or hidden window.
    /// </summary>
    const int SW_RESTORE = 9;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int ShowWindow(int hwnd, int nCmdShow);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int FindWindow(string lpClassName, string lpWindowName);

    void Start()
    {
        StartCoroutine(Quit());
    }


    void Update()
    {

    }

    IEnumerator Quit()
    {
        yield return new WaitForSeconds(3);
        // Application.Quit does nothing in the Editor, so there only the log line shows.
        Application.Quit();
        Debug.Log("退出");
    }

    private void OnDisable()
    {
        // Shell_TrayWnd is the window class of the Windows taskbar.
        ShowWindow(FindWindow("Shell_TrayWnd", null), SW_RESTORE);
    }
}
