/*
 * Reads the "encrypttype" value from the [version] section of config.ini in StreamingAssets
 * through the Windows INI API and upper-cases it. "REGCODE" or "DOG" selects how RegModule is
 * initialised; the registration flag then decides between a register or no-device scene and the
 * main "BeachGameWhite" scene, and any other value quits. In DOG mode the callback passed to
 * InitReg arms a timer that Update runs. Once a random 10 to 15 seconds pass, the game is frozen
 * with a time scale of zero. The object survives scene loads, so Update keeps running after the
 * scene switch.
 */
using System.Runtime.InteropServices;
using System.Text;
using RegLibrary;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Check : MonoBehaviour
{
    [DllImport("kernel32", CharSet = CharSet.Auto)]
    public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

    [DllImport("kernel32", CharSet = CharSet.Auto)]
    public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,
        int size, string filePath);

    [DllImport("kernel32", CharSet = CharSet.Auto)]
    public static extern int GetPrivateProfileInt(string section, string key, int def, string filePath);

    private bool bReg;
    private bool m_bTheadMark = true;
    private int randomNumber;

    private void Start()
    {
        // Kept alive across the scene loads below; without this the DOG timer in Update would stop
        // with the first scene.
        DontDestroyOnLoad(gameObject);
        var str = RedIniFile();
        str = str.ToUpper();

        if (str == "REGCODE")
        {
            // GetRegFlag is read only when InitReg returns 0, so a non-zero result leaves bReg
            // false and the register scene loads.
            if (RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.REGCODE, null, false) == 0) bReg = RegModule.GetRegFlag();
            if (!bReg)
                SceneManager.LoadScene("scence_register");
            else
                SceneManager.LoadScene("BeachGameWhite");
        }
        else if (str == "DOG")
        {
            if (RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.DOG, my_Judge_CALL_FUNC, false) == 0) bReg = RegModule.GetRegFlag();
            if (!bReg)
                SceneManager.LoadScene("scence_Nodevice");
            else
                SceneManager.LoadScene("BeachGameWhite");
        }
        else
        {
            Application.Quit();
        }
    }

    private bool ErrorDog;
    private int my_Judge_CALL_FUNC()
    {
        // The integer overload of Random.Range excludes the upper bound, so the delay is 10 to 15
        // seconds.
        randomNumber = Random.Range(10, 16);
        Debug.Log(randomNumber);
        ErrorDog = true;
        return 0;
    }

    private float Ticker;
    private void Update()
    {
        if(ErrorDog)
        {
            Debug.Log("KL");
            Ticker += Time.deltaTime;

            // Ticker grows by scaled frame time; with randomNumber 12, the freeze happens on the
            // first frame at or past 12 seconds.
            if (Ticker>= randomNumber*1)
            {
                Time.timeScale = 0;
            }
            
        }
    }
   


    string RedIniFile()
    {
        var temp = new StringBuilder(255);

        // A missing key yields the empty default, which matches neither mode, so Start quits.
        GetPrivateProfileString("version", "encrypttype", string.Empty, temp, 255,
            Application.streamingAssetsPath + "/config.ini");
        Debug.Log(temp);
        return temp.ToString();
    }
}
