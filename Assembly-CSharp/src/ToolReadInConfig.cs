/*
 * Each reader builds the path to config.ini under StreamingAssets and asks the Windows INI API for
 * one key in the "version" section. Float settings come back as raw text and go through
 * StrToFloat. The readers share no state and cache nothing, so they can be called in any order,
 * and every call reads the file again.
 */
using UnityEngine; 
  
/// <summary>
/// Reads settings from StreamingAssets/config.ini, section "version", through the kernel32 INI
/// functions. This works only on Windows.
/// </summary>
public class ToolReadInConfig { 
  
  
    /// <summary>
    /// This returns the key's integer value, or def when the key or the file cannot be found.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]  
    public static extern int GetPrivateProfileInt(  
      string section,//节点名称  
      string key,//键   
      int def,//指定的键没找到，则返回的缺省值   
      string filePath//INI文件路径    
      );   
      
    /// <summary>
    /// This copies the value into retVal, at most size characters including the terminator, and
    /// returns the number of characters copied.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]  
    public static extern int GetPrivateProfileString(     
      string section, //INI文件中的段落名    
      string key, //INI文件中的关键字    
      string def, //无法读取时候，函数的返回字符    
      System.Text.StringBuilder retVal,
      int size, //缓冲区大小  
      string filePath//INI文件路径     
      );   

    /// <summary>
    /// 读取模式值
    /// </summary>
    public static int RedModel()
    {        
        // A missing file or key returns 0.
        return GetPrivateProfileInt("version", "model", 0, Application.streamingAssetsPath + "/config.ini");
    }

    public static float RedDistance()
    {
        // The buffer holds 255 characters, and longer values come back cut short. The empty
        // default makes a missing key parse as 0.
        System.Text.StringBuilder temreadvalue = new System.Text.StringBuilder(255);
        GetPrivateProfileString("version", "distance", string.Empty, temreadvalue, 255,
        Application.streamingAssetsPath + "/config.ini");

        return StrToFloat(temreadvalue);
    }
	/// <summary>
	/// The "x" key is read the same way as "distance", so a missing or malformed value gives 0.
	/// </summary>
	public static float RedXoffect()
    {
        System.Text.StringBuilder temreadvalue = new System.Text.StringBuilder(255);
        GetPrivateProfileString("version", "x", string.Empty, temreadvalue, 255,
        Application.streamingAssetsPath + "/config.ini");

        return StrToFloat(temreadvalue);
    }
	/// <summary>
	/// The "y" key is handled like "x", with the same 255-character buffer and the same 0 fallback.
	/// </summary>
	public static float RedYoffect()
    {
        System.Text.StringBuilder temreadvalue = new System.Text.StringBuilder(255);
        GetPrivateProfileString("version", "y", string.Empty, temreadvalue, 255,
        Application.streamingAssetsPath + "/config.ini");

        return StrToFloat(temreadvalue);
    }

     /// <summary>
     /// killTime is returned as a float straight from the text, with no range check, so a negative
     /// or zero value passes through unchanged.
     /// </summary>
     public static float RedKillTime()
    {
        System.Text.StringBuilder temreadvalue = new System.Text.StringBuilder(255);
        GetPrivateProfileString("version", "killTime", string.Empty, temreadvalue, 255,
        Application.streamingAssetsPath + "/config.ini");

        return StrToFloat(temreadvalue);
    }

     public static float RedNetSize()
    {
        System.Text.StringBuilder temreadvalue = new System.Text.StringBuilder(255);
        GetPrivateProfileString("version", "NetSize", string.Empty, temreadvalue, 255,
        Application.streamingAssetsPath + "/config.ini");

        return StrToFloat(temreadvalue);
    }

     public static float RedPenziSize()
    {
        System.Text.StringBuilder temreadvalue = new System.Text.StringBuilder(255);
        GetPrivateProfileString("version", "PenziSize", string.Empty, temreadvalue, 255,
        Application.streamingAssetsPath + "/config.ini");

        return StrToFloat(temreadvalue);
    }
	
    
    /// <summary>
    /// 转成Float
    /// </summary>
    public static float StrToFloat(object FloatString)
    {
        // The StringBuilder arrives as object, and ToString yields the text it holds. With
        // AllowThousands, "1,000.5" parses to 1000.5, while "abc" fails and returns 0.
        if (FloatString != null)
        {
            float temvalue;
            // The config writes decimals with a dot, whatever the system's locale.
            if (float.TryParse(FloatString.ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                System.Globalization.CultureInfo.InvariantCulture, out temvalue))
            {
                return temvalue;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            // A null argument also gives 0, so callers cannot tell a missing or malformed value
            // from a real zero.
            return 0;
        }
    }
} 
