/*
 * Registration screen. Start shows RegModule.SerialNum, and RegisterBtn compares the four joined
 * input fields with RegModule.GetRegPassword for that serial. A match calls SetRegFlag and loads
 * BeachGameWhite; otherwise an error text is shown. Other buttons quit or copy the serial to the
 * clipboard, and disabling the component restores the taskbar window.
 */
using UnityEngine;
using UnityEngine.UI;
using RegLibrary;

public class Register : MonoBehaviour {


     const int SW_RESTORE = 9;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int ShowWindow(int hwnd, int nCmdShow);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int FindWindow(string lpClassName, string lpWindowName);

	[SerializeField] private InputField input0;
	[SerializeField] private InputField input1;
	[SerializeField] private InputField input2;
	[SerializeField] private InputField input3;
     [SerializeField] private InputField inputserial;
	[SerializeField] private Text text;



	[System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public static extern int GetPrivateProfileInt(
  string section,//节点名称
  string key,//键 
  int def,//指定的键没找到，则返回的缺省值  
  string filePath//INI文件路径   
  );

	void Awake()
	{

	}
	void Start () 
	{
         inputserial.text = RegModule.SerialNum;
	}




	void Update () {
	
	}

	//注册确认按钮
	public void RegisterBtn()
	{
		// Joined in field order, e.g. "ab", "CD", "12" and "34" give "abCD1234".
		string inputPassword = input0.text + input1.text + input2.text + input3.text;

         string curPassword = RegModule.GetRegPassword(RegModule.SerialNum);

		// Both sides are upper-cased, so letter case does not matter.
		if(inputPassword.ToUpper() == curPassword.ToUpper())
		{
             RegModule.SetRegFlag();

			Application.LoadLevel("BeachGameWhite");
		}
		else
		{
			text.text = "注册码错误";
		}
	}
	//取消按钮
	public void Cancle()
	{
		Application.Quit();
	}

    public void CopyText()
    {
        // An off-screen TextEditor is used only to put the serial on the system clipboard.
        TextEditor tem = new TextEditor();
        tem.content = new GUIContent(RegModule.SerialNum);
        tem.SelectAll();
        tem.Copy();
    }

    private void OnDisable()
    {
        // Shell_TrayWnd is the Windows taskbar's window class; 9 restores it.
        ShowWindow(FindWindow("Shell_TrayWnd", null), SW_RESTORE);
    }
}
