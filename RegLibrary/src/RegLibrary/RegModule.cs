using System;
using System.Security.Cryptography;
using System.Text;
using VKDOGAPI;

namespace RegLibrary
{
    /// <summary>
    /// State is static and shared: InitReg must run before GetRegFlag, GetRegPassword or
    /// SetRegFlag, since all three read m_Product, m_Type or SerialNum.
    /// </summary>
    public static class RegModule
    {
        const string REG_SUBKEY = "Software\\RegLibrary";

        static eProductType m_Product;
        static eEncryptType m_Type;

        //序列号：加密锁的序列号，或本机的机器码
        public static string SerialNum = "";

        //初始化注册模块，返回0表示成功
        public static int InitReg(eProductType product, eEncryptType type, Judge_CALL_FUNC callFunc, bool bCnt)
        {
            m_Product = product;
            m_Type = type;
            if (type == eEncryptType.DOG)
            {
                int nCount = VKDogAdaptor.IniDog(callFunc, bCnt);
                SerialNum = VKDogAdaptor.GetSerialNum();
                // Success needs IniDog to report at least one lock; a count of zero or less gives
                // 1.
                return nCount > 0 ? 0 : 1;
            }
            if (type == eEncryptType.REGCODE)
            {
                // Convert.ToHexString gives 32 uppercase hex characters, so the machine code is
                // the first 16 of them.
                SerialNum = Md5Hex(Environment.MachineName).Substring(0, 16);
                return 0;
            }
            // Any other type fails and leaves SerialNum as it was.
            return 1;
        }

        //是否已注册
        public static bool GetRegFlag()
        {
            if (m_Type == eEncryptType.DOG)
            {
                return VKDogAdaptor.Check((int)m_Product) == 0;
            }
            int hKey = 0;
            if (VkdllFunc.RegOpenKeyEx(new IntPtr(VkdllFunc.HKEY_CURRENT_USER), REG_SUBKEY, 0, VkdllFunc.KEY_READ, ref hKey) != 0)
            {
                return false;
            }
            uint nType;
            uint nSize = 64;
            StringBuilder sbValue = new StringBuilder((int)nSize);
            // The read fails if the value is missing or too long for the 64-unit buffer, and that
            // counts as unregistered.
            int nRet = VkdllFunc.RegQueryValueEx(new IntPtr(hKey), m_Product.ToString(), 0, out nType, sbValue, ref nSize);
            VkdllFunc.RegCloseKey(new IntPtr(hKey));
            return nRet == 0 && sbValue.ToString() == GetRegPassword(SerialNum);
        }

        //由序列号计算注册码，16位
        public static string GetRegPassword(string serial)
        {
            // Takes characters 8 to 23 of the 32-character digest of serial, "|" and the product's
            // enum name. The result is uppercase, and GetRegFlag compares it exactly.
            return Md5Hex(serial + "|" + m_Product).Substring(8, 16);
        }

        //写入注册信息
        public static void SetRegFlag()
        {
            int hKey = 0;
            int nDisposition = 0;
            SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
            if (VkdllFunc.RegCreateKeyEx(new IntPtr(VkdllFunc.HKEY_CURRENT_USER), REG_SUBKEY, 0, null, 0, VkdllFunc.KEY_WRITE, ref sa, ref hKey, ref nDisposition) != 0)
            {
                return;
            }
            // The terminating NUL is written and counted in the length, as REG_SZ data includes
            // it.
            byte[] data = Encoding.UTF8.GetBytes(GetRegPassword(SerialNum) + "\0");
            VkdllFunc.RegSetValueEx(new IntPtr(hKey), m_Product.ToString(), 0, VkdllFunc.REG_SZ, data, data.Length);
            VkdllFunc.RegCloseKey(new IntPtr(hKey));
        }

        static string Md5Hex(string strText)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(strText)));
            }
        }
    }
}
