/*
 * Reads an integer Version from config.ini in StreamingAssets at start. When it is 0, WindowMod is
 * disabled and a red label is drawn; every 180 seconds a web page opens, and every 180 seconds a
 * notice window with a confirm button appears. Otherwise each OnGUI call looks for a window by two
 * titles and then by the QWidget class, and draws a large red warning when none is found.
 */
using UnityEngine;
using System;

public class Problem : MonoBehaviour
{
    private int readinVersion;

    /// <summary>
    /// Seconds; the web page reopens every 180 seconds.
    /// </summary>
    float begintime = 0;
    float endtime = 180;

    float guitime = 0;
    float guitimeend = 180;

    /// <summary>
    /// Set by Update when guitime reaches 180 and cleared by the window's button.
    /// </summary>
    bool doWindow0;

    [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

    [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetPrivateProfileInt(
       string section,//节点名称[Section]   
       string key, //键 
       int def, //指定的键没找到，则返回的缺省值  
       string filePath //INI文件路径 
       );

    void Start()
    {
        // GetPrivateProfileInt returns the default 0 when the file or key is missing, so that case
        // takes the version-0 path.
        readinVersion = ReadVersion();
        Debug.Log(readinVersion);
        if (readinVersion == 0)
        {
            GetComponent<WindowMod>().enabled = false;
        }
    }


    void Update()
    {
        if (readinVersion == 0)
        {
            begintime += Time.deltaTime;//计时器
            if (begintime >= endtime)
            {
                // Reset to 0, so the page opens again after another 180 seconds.
                begintime = 0;//计时器置0
                Application.OpenURL("http://www.demo-studio.example/h-pd-91-0_498_13_-1.html");
                //超出时间导航栏跳转连接
            }

            guitime += Time.deltaTime;
            // guitime is not reset here; OnGUI resets it on every pass while the notice is shown.
            if (guitime >= guitimeend)
            {
                doWindow0 = true;
            }
        }
    }


    void OnGUI()
    {

        float width = 800;
        float hight = 100;
        //调整GUI窗口在界面中央位置显示
        float offectX = (Screen.width - width) / 2;
        float offectY = (Screen.height - hight) / 2;
        if (readinVersion == 0)
        {

            GUIStyle tem = new GUIStyle();
            tem.normal.background = null;
            tem.normal.textColor = new Color(1, 0, 0);
            tem.fontSize = 25;

            GUI.Label(new Rect(Screen.width - 400, 50, 300, 40), " 示例科技 www.demo-studio.example", tem);
            if (doWindow0)
            {
                // Because guitime is reset on every OnGUI pass while the notice is open, the next
                // 180 seconds count from when it is closed.
                guitime = 0;
                if (doWindow0)
                {
                    // Window id 0; the height is 150 so there is room for the button below the
                    // label.
                    GUI.Window(0, new Rect(offectX, offectY, width, hight + 50), DoWindow0, "温馨提醒");
                }
            }
        }
        else
        {
            // Checked on every OnGUI call, so the warning disappears as soon as either title or
            // the QWidget class is found.
            IntPtr wshWnd = FindWindow(null, "互动投影");
            if (wshWnd == IntPtr.Zero)
            {
                wshWnd = FindWindow(null, "ValvoTra");
            }
            if (wshWnd == IntPtr.Zero)
            {
                wshWnd = FindWindow("QWidget", null);
            }
            if (wshWnd == IntPtr.Zero)
            {
                GUIStyle tem = new GUIStyle();
                tem.normal.background = null;
                tem.normal.textColor = new Color(1, 0, 0);
                tem.fontSize = 80;
                GUI.Label(new Rect(offectX, offectY, width, hight), "未连接感应设备", tem);
            }
        }
    }

    void DoWindow0(int windowID)
    {
        GUIStyle tem = new GUIStyle();
        tem.normal.background = null;
        tem.normal.textColor = new Color(1, 0, 0);
        tem.fontSize = 40;
        GUI.Label(new Rect(10, 30, 300, 30), "请购买正版 电话 10000000000 王工", tem);
        if (GUI.Button(new Rect(300, 80, 200, 40), "确定"))
        {
            // Hides the notice and restarts the 180-second count.
            guitime = 0;
            doWindow0 = false;
        }


    }

    /// <summary>
    /// 初始条件版本检查
    /// </summary>
    int ReadVersion()
    {
        int tem = GetPrivateProfileInt("version", "Version", 0, Application.streamingAssetsPath + "/config.ini");
        return tem;
    }




}
