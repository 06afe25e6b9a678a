/*
 * Holds P/Invoke declarations for the ViKey native library and the Win32 registry API, with their
 * status, dongle-type and access constants. Each ViKey import returns a uint status that callers
 * compare with VIKEY_SUCCESS. Data calls address the dongle's memory by ushort start address and
 * length, and read into or write from a byte array the caller owns. The registry imports take the
 * key handle as IntPtr but return new handles as int, so callers convert between the two.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VKDOGAPI
{
    class VkdllFunc
    {
        #region 常数
        //错误码和返回值
        public const long VIKEY_SUCCESS = 0x00000000; //成功
        /// <summary>
        /// Error codes are declared long so values above int.MaxValue fit; comparing one with a
        /// uint status widens both sides to long.
        /// </summary>
        public const long VIKEY_ERROR_NO_VIKEY = 0x80000001;	//没有找到加密锁
        public const long VIKEY_ERROR_INVALID_PASSWORD = 0x80000002;//密码错误
        public const long VIKEY_ERROR_NEED_FIND = 0x80000003;//需要重新枚举
        public const long VIKEY_ERROR_INVALID_INDEX = 0x80000004;//错误的加密锁序号
        public const long VIKEY_ERROR_INVALID_VALUE = 0x80000005;//错误的数值参数
        public const long VIKEY_ERROR_INVALID_KEY = 0x80000006;	//错误的KEY值
        public const long VIKEY_ERROR_GET_VALUE = 0x80000007;	//读数值出错
        public const long VIKEY_ERROR_SET_VALUE = 0x80000008;	//写数值出错
        public const long VIKEY_ERROR_NO_CHANCE = 0x80000009;	//已完全失去操作机会
        public const long VIKEY_ERROR_NO_TAUTHORITY = 0x8000000a;	//没有足够超级管理员权限执行操作
        public const long VIKEY_ERROR_INVALID_ADDR_OR_SIZE = 0x8000000b;	//错误的地址或大小
        public const long VIKEY_ERROR_RANDOM = 0x8000000c;	//产生随机数错误
        public const long VIKEY_ERROR_SEED = 0x8000000d;	//产生种子错误
        public const long VIKEY_ERROR_CONNECTION = 0x8000000e;	//网络锁连接错误
        public const long VIKEY_ERROR_CALCULATE = 0x8000000f;	//加密或解密错误
        public const long VIKEY_ERROR_MODULE = 0x80000010;	//模块号错误
        public const long VIKEY_ERROR_GENERATE_NEW_PASSWORD = 0x80000011;			//产生新的密码错误
        public const long VIKEY_ERROR_ENCRYPT_FAILED = 0x80000012;					//Vikey的加密算法失败
        public const long VIKEY_ERROR_DECRYPT_FAILED = 0x80000013;					//Vikey的解密算法失败
        public const long VIKEY_ERROR_ALREADY_LOCKED = 0x80000014;					//该加密锁已经被锁住
        public const long VIKEY_ERROR_UNKNOWN_COMMAND = 0x80000015;				//未知的命令
        /// <summary>
        /// All bits set, which is 4294967295 as a long.
        /// </summary>
        public const long VIKEY_ERROR_UNKNOWN_ERROR = 0xFFFFFFFF;

        //加密锁类型
        public static uint ViKeyAPP = 0;
        /// <summary>
        /// These type codes are mutable static fields, not constants; InitDog accepts only
        /// ViKeySTD.
        /// </summary>
        public static uint ViKeySTD = 1;
        public static uint ViKeyNET = 2;
        public static uint ViKeyPRO = 3;
        public static uint ViKeyWEB = 4;
        public static uint ViKeyTIME = 5;

        //DES3加密算法参数
        public static ushort Des3KeyLength16 = 0;
        /// <summary>
        /// Values for the KeyType argument of Vikey3DesSetKey.
        /// </summary>
        public static ushort Des3KeyLength24 = 1;

        //注册表相关常量
        public const int HKEY_CURRENT_USER = -2147483647;
        public const int READ_CONTROL = 131072;
        public const int STANDARD_RIGHTS_WRITE = 131072;
        public const int KEY_SET_VALUE = 2;
        public const int KEY_CREATE_SUB_KEY = 4;
        public const int KEY_ENUMERATE_SUB_KEYS = 8;
        public const int KEY_NOTIFY = 16;
        public const int SYNCHRONIZE = 1048576;
        /// <summary>
        /// OR-ing one of these into samDesired selects the 32-bit or 64-bit registry view.
        /// </summary>
        public const int KEY_WOW64_32KEY = 512;
        public const int KEY_WOW64_64KEY = 256;
        /// <summary>
        /// dwType for string values in RegSetValueEx; cbData then counts bytes including the
        /// terminator.
        /// </summary>
        public const int REG_SZ = 1;
        public const int KEY_QUERY_VALUE = 1;
        public const int STANDARD_RIGHTS_READ = 131072;
        /// <summary>
        /// 131078 is STANDARD_RIGHTS_WRITE (131072) plus KEY_SET_VALUE (2) plus KEY_CREATE_SUB_KEY
        /// (4).
        /// </summary>
        public const int KEY_WRITE = 131078;
        /// <summary>
        /// 131097 is STANDARD_RIGHTS_READ (131072) plus KEY_QUERY_VALUE (1), KEY_ENUMERATE_SUB_KEYS
        /// (8) and KEY_NOTIFY (16).
        /// </summary>
        public const int KEY_READ = 131097;
        #endregion

        #region 导入函数
        /// <summary>
        /// FindDog uses the written count as the number of wrappers, giving indexes 0 to count-1.
        /// </summary>
        [DllImport("ViKey.dll")]
        public static extern uint VikeyFind(ref uint pdwCount);

        /// <summary>
        /// The hardware ID is a 32-bit number; VKDog stores it as decimal text.
        /// </summary>
        [DllImport("ViKey.dll")]
        public static extern uint VikeyGetHID(ushort Index, ref uint pdwHID);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyGetType(ushort Index, ref uint pType);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyUserLogin(ushort Index, byte[] pUserPassword);

        /// <summary>
        /// VKDog logs in only through this admin call, passing the password as default-code-page
        /// bytes.
        /// </summary>
        [DllImport("ViKey.dll")]
        public static extern uint VikeyAdminLogin(ushort Index, byte[] pAdminPassword);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyResetPassword(ushort Index, byte[] pNewUserPassword, byte[] pNewAdminPassword);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyLogoff(ushort Index);

        /// <summary>
        /// Callers size pBuffer at least pBufferLength, often one byte larger so a trailing NUL
        /// remains for string conversion.
        /// </summary>
        [DllImport("ViKey.dll")]
        public static extern uint VikeyReadData(ushort Index, ushort pStartAddress, ushort pBufferLength, byte[] pBuffer);

        /// <summary>
        /// Callers pass exact lengths; the date writers send 8 bytes from an 8-byte array.
        /// </summary>
        [DllImport("ViKey.dll")]
        public static extern uint VikeyWriteData(ushort Index, ushort pStartAddress, ushort pBufferLength, byte[] pBuffer);

        [DllImport("ViKey.dll")]
        public static extern uint ViKeyRandom(ushort Index, ref ushort pReturn1, ref ushort pReturn2, ref ushort pReturn3, ref ushort pReturn4);

        [DllImport("ViKey.dll")]
        public static extern uint VikeySeed(ushort Index, ref uint pSeed, ref ushort pReturn1, ref ushort pReturn2, ref ushort pReturn3, ref ushort pReturn4);

        [DllImport("ViKey.dll")]
        public static extern uint VikeySetSoftIDString(ushort Index, byte[] SoftIDString);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyGetSoftIDString(ushort Index, byte[] SoftIDString);

        [DllImport("ViKey.dll")]
        public static extern uint ViKeySetModule(ushort Index, ushort ModelueIndex, ushort pValue, ushort pDecrease);

        [DllImport("ViKey.dll")]
        public static extern uint ViKeyCheckModule(ushort Index, ushort ModelueIndex, ref ushort pIsZero, ref ushort pCanDecrase);

        [DllImport("ViKey.dll")]
        public static extern uint ViKeyDecraseModule(ushort Index, ushort ModelueIndex);

        [DllImport("ViKey.dll")]
        public static extern uint Vikey3DesSetKey(ushort Index, byte[] szName, ushort KeyType);

        [DllImport("ViKey.dll")]
        public static extern uint Vikey3DesEncrypt(ushort Index, ushort length, byte[] pText, byte[] pResult);

        [DllImport("ViKey.dll")]
        public static extern uint Vikey3DesDecrypt(ushort Index, ushort length, byte[] pText, byte[] pResult);

        [DllImport("ViKey.dll")]
        public static extern uint VikeySetPtroductName(ushort Index, byte[] szName);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyGetPtroductName(ushort Index, byte[] szName);

        [DllImport("ViKey.dll")]
        public static extern uint VikeyGetTime(ushort Index, byte[] pTime);

        /// <summary>
        /// phkResult comes back as an int and must be converted to IntPtr before it is passed to
        /// the other registry calls.
        /// </summary>
        [DllImport("advapi32")]
        public static extern int RegCreateKeyEx(IntPtr hKey, string lpSubKey, int Reserved, string lpClass, int dwOptions, int samDesired, ref SECURITY_ATTRIBUTES lpSecurityAttributes, ref int phkResult, ref int lpdwDisposition);

        [DllImport("advapi32")]
        public static extern int RegSetValueEx(IntPtr hKey, string lpValueName, int Reserved, int dwType, byte[] lpData, int cbData);

        [DllImport("advapi32")]
        public static extern int RegCloseKey(IntPtr hKey);

        [DllImport("advapi32")]
        public static extern int RegOpenKeyEx(IntPtr hKey, string lpSubKey, int ulOptions, int samDesired, ref int phkResult);

        /// <summary>
        /// lpcbData is in and out: it holds lpData's capacity in bytes on entry and the bytes
        /// written on return. With no CharSet given, strings are marshaled as ANSI and the A
        /// variants of these functions are bound.
        /// </summary>
        [DllImport("advapi32")]
        public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, System.Text.StringBuilder lpData, ref uint lpcbData);
        #endregion
    }
}
