/*
 * In Awake, reads Version from config.ini in StreamingAssets. A value of 0, which is also what a
 * missing key gives, disables Check and loads BeachGameWhite. Any other value enables Check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionCheck : MonoBehaviour {

	private int readinVersion;
	void Awake()
	{
		// Done in Awake, so Check is switched on or off before the scene's Start calls run.
		readinVersion = ReadVersion();
		if(readinVersion == 0)
		{
			GetComponent<Check>().enabled = false;
			SceneManager.LoadScene("BeachGameWhite");

        }
        else
        {
            GetComponent<Check>().enabled = true;
            Debug.Log(1);
		}
	}
	[System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public static extern int GetPrivateProfileInt(
  string section,//节点名称
  string key,//键 
  int def,//指定的键没找到，则返回的缺省值  
  string filePath//INI文件路径   
  );
	/// <summary>
	/// 初始条件版本检查
	/// </summary>
	int ReadVersion()
	{
		// Section "version", key "Version", default 0.
		int tem = GetPrivateProfileInt("version", "Version",0,Application.streamingAssetsPath + "/config.ini");
		return tem;
	}
}
