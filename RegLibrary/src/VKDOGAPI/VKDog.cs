/*
 * Wraps one attached dongle at a given index. The wrapper logs in as admin lazily and caches the
 * login, then reads and writes text at fixed addresses of the dongle's memory. The marker is at 0,
 * the product-code count at 21, three-byte code slots from 24, the deadline at 100, the last-use
 * date at 109, the operator password at 150, the stored ID at 500 and the lock text at 650. Dates
 * are kept as yyyyMMdd digits and compared as year*365+month*31+day. A static busy flag shared by
 * all instances makes InitDog and Check return 0 at once while another check runs. Most read and
 * write failures log off, so the next call logs in again.
 */
using System;
using System.Management;
using System.IO;
using System.Text;

namespace VKDOGAPI
{
    class VKDog
    {
        #region 构造函数

        /// <summary>
        /// bCheckNow is static, so constructing any instance clears the busy flag for all
        /// instances.
        /// </summary>
        public VKDog()
        {
            m_bIsConnected = false;
            m_strID = "";
            m_nVersion = 0;
            m_nIndex = 0;
            bCheckNow = false;
        }

        #endregion

        #region 私有函数
        /// <summary>
        /// Decodes with the system default ANSI code page and strips NUL padding from both ends, so
        /// a zero-filled buffer gives an empty string.
        /// </summary>
        private string ByteToString(byte[] ArrByte)
        {
            string str = Encoding.Default.GetString(ArrByte);
            string strRet = str.Trim(new char[] { '\0' });
            return strRet;
        }

        private byte[] StringToByte(string strByte)
        {
            return Encoding.Default.GetBytes(strByte);
        }

        /// <summary>
        /// An empty or all-NUL string gives 0; any other non-numeric text makes Convert.ToInt32
        /// throw FormatException.
        /// </summary>
        private int StringToInt(string strBuf)
        {
            int nRet = 0;
            string strTemp = strBuf.Trim(new char[] { '\0' });
            if (strTemp.Length < 1)
            {
                return nRet;
            }
            nRet = System.Convert.ToInt32(strTemp);
            return nRet;
        }
        #endregion

        #region 内部函数
        //登陆加密锁
        private bool LogVk()
        {
            // The native login runs only when not already connected; the cached flag stays set
            // until LogOffVk clears it.
            if (!m_bIsConnected)
            {
                byte[] temp = StringToByte(m_strADMIN_PSW);
                uint ret = VkdllFunc.VikeyAdminLogin(m_nIndex, temp);
                if (ret != VkdllFunc.VIKEY_SUCCESS)
                {
                    m_bIsConnected = false;
                }
                else
                {
                    m_bIsConnected = true;
                }
            }
            return m_bIsConnected;
        }
        #endregion

        #region 外部接口
        public string m_strID { get; set; }
        public uint m_nVersion { get; set; }
        /// <summary>
        /// Position of this dongle in the native enumeration, set by VKDogArr.FindDog and passed to
        /// every native call.
        /// </summary>
        public ushort m_nIndex;
        public bool IsLog()
        {
            return m_bIsConnected;
        }
        public void LogOffVk()
        {
            if (m_bIsConnected) { VkdllFunc.VikeyLogoff(m_nIndex); }
            m_bIsConnected = false;
        }
        /// <summary>
        /// Codes: 0 valid or busy, 1 login failed, 3 type not standard, 4 or 6 read failed, 5
        /// marker missing, 8 stored ID differs from the hardware ID. If InitID fails, m_nVersion
        /// keeps its previous value, and the type test uses that value.
        /// </summary>
        public int InitDog()
        {
            // The flag is static, so a check already running on any instance makes this return 0
            // without touching the dongle.
            if (bCheckNow)
            {
                return 0;
            }
            bCheckNow = true;
            if (!LogVk())
            {
                bCheckNow = false;
                return 1;
            }
            InitID();
            if (m_nVersion != VkdllFunc.ViKeySTD)
            {
                bCheckNow = false;
                return 3;
            }

            byte[] temp = new byte[10];
            Array.Clear(temp, 0, temp.Length);
            // Reads 9 bytes into a 10-byte cleared buffer, so the last byte stays NUL for the
            // string conversion.
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 0, 9, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                bCheckNow = false;
                return 4;
            }
            string strTest = ByteToString(temp);
            // The marker may appear anywhere in the text, not only at its start.
            if (strTest.IndexOf("whveldador") < 0)
            {
                bCheckNow = false;
                return 5;
            }
            byte[] bArrlength = new byte[17];
            Array.Clear(bArrlength, 0, bArrlength.Length);
            ret = VkdllFunc.VikeyReadData(m_nIndex, 500, 16, bArrlength);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                bCheckNow = false;
                return 6;
            }
            strTest = ByteToString(bArrlength);
            // Only the first m_strID.Length characters are compared. A hardware ID "123456"
            // therefore matches stored text "123456XYZ". Substring throws if the stored text is
            // shorter than the hardware ID.
            if(m_strID != strTest.Substring(0,m_strID.Length))
            {
                bCheckNow = false;
                return 8;
            }
            bCheckNow = false;
            return 0;
        }
        /// <summary>
        /// Codes: 0 nSel is listed or the instance is busy, 1 login failed, 2 read failed, 4 count
        /// outside 1..30, 5 no match, 6 the clock is earlier than the last use, 7 the deadline has
        /// passed and no valid license file exists.
        /// </summary>
        public int Check(int nSel)
        {
            if (bCheckNow)
            {
                return 0;
            }
            bCheckNow = true;
            if (!LogVk())
            {
                bCheckNow = false;
                return 1;
            }
          
            // A passed deadline (2) can be overridden by the license file, but a clock rollback
            // (1) cannot.
            int nret = CheckDeadLine();
            if (1 == nret)
            {
                bCheckNow = false;
                return 6;
            }
            if (2 == nret)
            {
                if (!UseLicenseData())
                {
                    bCheckNow = false;
                    return 7;
                }
            }
            byte[] temp = new byte[2];
            Array.Clear(temp, 0, temp.Length);
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 21, 2, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                bCheckNow = false;
                return 2;
            }
            string strTest = ByteToString(temp);
            // The count is two ASCII digits; bytes '0','3' give 3 slots to scan.
            int nCount = StringToInt(strTest);
            if (nCount < 1 || nCount > 30)
            {
                bCheckNow = false;
                return 4;
            }
            ushort nStart = 0;
            ushort nAddress;
            string strTest1;
            while (nCount > 0)
            {
                nCount--;
                // Slots are 3 bytes wide from address 24: slot 0 at 24, slot 1 at 27, slot 2 at
                // 30. Only the first two bytes of each slot hold the code.
                nAddress = (ushort)(24 + nStart * 3);
                Array.Clear(temp, 0, temp.Length);
                ret = VkdllFunc.VikeyReadData(m_nIndex, nAddress, 2, temp);
                if (ret != VkdllFunc.VIKEY_SUCCESS)
                {
                    LogOffVk();
                    bCheckNow = false;
                    return 2;
                }
                strTest1 = ByteToString(temp);
                if (nSel == StringToInt(strTest1))
                {
                    bCheckNow = false;
                    return 0;
                }
                nStart++;
            }
            // temp still holds the last code read, which is logged together with the count text
            // and the requested code.
            string strLast = ByteToString(temp);
            string strlog = "count:{0} nSel:{1}   {2}=={3}   =============   ";
            TcpCline.WriteLogExA(string.Format(strlog, strTest, nSel, strLast, StringToInt(strLast)), "log.txt");
            bCheckNow = false;
            return 5;
        }

        /// <summary>
        /// Returns 0 when no deadline is set or it has not passed, 1 when today's day number is
        /// below the stored last use, and 2 when past the deadline. A stored deadline of 0 or 1
        /// counts as none. For example, "00000000" written by RelieveDgTimeLock reads back as 0.
        /// </summary>
        public int CheckDeadLine()
        {
            int nTestNum = ReadDeadLine();
            if (nTestNum <= 1) return 0;
            int lasttime = ReadLastUsedTime();
            int ntemp, nFin, nMin;
            DateTime now = DateTime.Now;
            // Uses the same weighting as the stored dates, so both sides compare directly.
            ntemp = (now.Year) * 365 + DateTime.Now.Month * 31 + DateTime.Now.Day;
            if (lasttime > 0)
            {
                nFin = lasttime - ntemp;
                // Returning here skips UpdateUsedTime, so the earlier clock does not overwrite the
                // stored last-use date.
                if (nFin > 0)// 当前时间小于上次时间，有问题
                {
                    return 1;
                }
            }
            // Records today at address 109 on each check that has a deadline; the rollback test
            // reads this value on the next check.
            UpdateUsedTime();
            nMin = nTestNum - ntemp;
            if (nMin < 0)
            {
                return  2;
            }
            return 0;
        }
        /// <summary>
        /// Reads up to 20 bytes at address 150. On login or read failure it returns an empty
        /// string, which then matches only an empty password from the file.
        /// </summary>
        private string ReadOperPwd()
        {
            if (!LogVk()) return "";
            byte[] temp = new byte[21];
            Array.Clear(temp, 0, temp.Length);
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 150, 20, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return "";
            }
            string strTest = ByteToString(temp);
            string strRet = strTest.Trim(new char[] { '\0' });
            return strRet;
        }
        /// <summary>
        /// Reads the first line of the license file. A line longer than 8 characters has each
        /// character XORed with CH_KEY into a 50-slot array, so it must not exceed 50 characters.
        /// The decoded text keeps the unused NUL slots. It is split at the first '|' into the
        /// password and the 8 characters that follow.
        /// </summary>
        private void GetFilePsdEndTime(out string password, out string EndTime)
        {
            EndTime = "";
            password = "";
            string strPassword = "";
            if (File.Exists(m_strKllicensedateFile))
            {
                StreamReader objReader = new StreamReader(m_strKllicensedateFile, Encoding.Default);  //读取文件
                strPassword = objReader.ReadLine() ?? "";  //读取文件中的原始代码
                objReader.Close();
            }
            int nlen = strPassword.Length;
            if (nlen > 8)
            {
                char[] char_ytcs = new char[50]; //定义一个字符串数组
                for (int i = 0; i < strPassword.Length; i++)
                {
                    char_ytcs[i] = System.Convert.ToChar(System.Convert.ToInt32(strPassword[i]) ^ System.Convert.ToInt32(CH_KEY));
                }
                strPassword = new string(char_ytcs);
            }
            int nSplit = strPassword.IndexOf('|');
            if(nSplit > -1 && nlen > 8)
            {
                password = strPassword.Substring(0, nSplit); //从strPassword中取文件写 入的密码
                EndTime = strPassword.Substring(nSplit + 1, 8);
            }
            password.Trim();
            EndTime.Trim();
        }
        
        /// <summary>
        /// Returns true only when the license file exists, its password equals the dongle's
        /// operator password, and its end date's day number is not below today's.
        /// </summary>
        private  bool UseLicenseData()
        {
            if (!File.Exists(m_strKllicensedateFile)) return false;
            string strpwd = ReadOperPwd();
            string filepwd = "";
            string EndTime = "";
            GetFilePsdEndTime(out filepwd, out EndTime);
            if (!strpwd.Equals(filepwd)) return false;
            int nTestNum = 0;
            int nYear = 0, nRi = 0;
            try
            {
                // The first four digits go to nTestNum, the next two to nYear and the last two to
                // nRi. Text that is too short or not numeric falls to the catch and becomes 0,
                // which is below today, so the result is false.
                nTestNum = StringToInt(EndTime.Substring(0, 4));
                nYear = StringToInt(EndTime.Substring(4, 2));
                nRi = StringToInt(EndTime.Substring(6, 2));
            }
            catch
            {
                nTestNum = 0;
                nYear = 0;
                nRi = 0;
            }
            
            int ntemp = nTestNum * 365 + nYear * 31 + nRi - ((DateTime.Now.Year) * 365 + DateTime.Now.Month * 31 + DateTime.Now.Day);

            if (ntemp < 0)
            {
                return false;
            }
            return true;
        }
        private int UpdateUsedTime()
        {
            if (!LogVk()) return 1;
            DateTime now = DateTime.Now;
            // Written as 8 ASCII digits with no terminator.
            string timenow = String.Format("{0:d4}{1:d2}{2:d2}", now.Year, now.Month, now.Day);
            byte[] temp = StringToByte(timenow);
            uint ret = VkdllFunc.VikeyWriteData(m_nIndex, 109, 8, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return 2;
            }
            return 0;
        }
        /// <summary>
        /// Returns 0 on login failure, read failure or unparsable text; CheckDeadLine treats 0 as
        /// no previous use.
        /// </summary>
        private int ReadLastUsedTime()
        {
            if (!LogVk()) return 0;
            byte[] temp = new byte[9];
            Array.Clear(temp, 0, temp.Length);
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 109, 8, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return 0;
            }
            string strTest = ByteToString(temp);
            int nTestNum = 0;
            int nYear = 0, nRi = 0;
            try
            {
                nTestNum = StringToInt(strTest.Substring(0, 4));
                nYear = StringToInt(strTest.Substring(4, 2));
                nRi = StringToInt(strTest.Substring(6, 2));
            }
            catch
            {
                nTestNum = 0;
                nYear = 0;
                nRi = 0;
            }
            return (nTestNum * 365 + nYear * 31 + nRi);
        }
        /// <summary>
        /// Writes the date as yyyyMMdd digits at address 100. Passing 0,0,0 writes "00000000",
        /// which ReadDeadLine turns into 0, so CheckDeadLine skips the test.
        /// </summary>
        private bool SetDeadLine(int nYear, int nMonth, int nDay)
        {
            if (!LogVk()) return false;
            string strTestNum = String.Format("{0:d4}{1:d2}{2:d2}", nYear, nMonth, nDay);
            byte[] temp = StringToByte(strTestNum);
            uint ret = VkdllFunc.VikeyWriteData(m_nIndex, 100, 8, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns 0 on any failure, which CheckDeadLine treats as no deadline. Unlike the other
        /// readers, a read failure here keeps the session.
        /// </summary>
        private int ReadDeadLine()
        {
            if (!LogVk()) return 0;
            byte[] temp = new byte[9];
            Array.Clear(temp, 0, temp.Length);
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 100, 8, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                return 0;
            }
            string strTest = ByteToString(temp);
            int nTestNum = 0;
            int nYear = 0, nRi = 0;
            try
            {
                nTestNum = StringToInt(strTest.Substring(0, 4));
                nYear = StringToInt(strTest.Substring(4, 2));
                nRi = StringToInt(strTest.Substring(6, 2));
            }
            catch
            {
                nTestNum = 0;
                nYear = 0;
                nRi = 0;
            }
            return (nTestNum * 365 + nYear * 31 + nRi);
        }
        //格式化加密锁
        public bool ReSetDog()
        {
            if (!LogVk()) return false;
            byte[] temp1 = new byte[1000];
            Array.Clear(temp1, 0, temp1.Length);
            VkdllFunc.VikeyWriteData(m_nIndex, 0, 1000, temp1);
            byte[] temp3 = StringToByte("11111111");
            byte[] temp4 = StringToByte("00000000");
            uint ret = VkdllFunc.VikeyResetPassword(m_nIndex, temp3, temp4);
            if (ret != VkdllFunc.VIKEY_SUCCESS) return false;
            return true;
        }

        /// <summary>
        /// Needs no login of its own. On an ID read failure it logs off. On a type read failure it
        /// keeps the new ID but leaves m_nVersion unchanged.
        /// </summary>
        public bool InitID()
        {
            uint uID = 0;
            uint ret = VkdllFunc.VikeyGetHID(m_nIndex, ref uID);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk(); 
                return false;
            }

            m_strID = uID.ToString();
            
            uint pType = 0;
            ret = VkdllFunc.VikeyGetType(m_nIndex, ref pType);
            if (ret != VkdllFunc.VIKEY_SUCCESS) return false;
            m_nVersion = pType;
            return true;
        }
        /// <summary>
        /// Reads count*3 bytes from address 24 in one call; the cap of 30 keeps this at most 90
        /// bytes in a 100-byte buffer. Every third byte is then set to '&amp;', so codes '01','05'
        /// come back as "01&amp;05&amp;".
        /// </summary>
        public bool GetSoftType(ref string strRet)
        {
            if (!LogVk()) return false;
            if (!InitID()) return false;
            byte[] temp = new byte[2];
            Array.Clear(temp, 0, temp.Length);
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 21, 2, temp);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return false;
            }
            string strTest = ByteToString(temp);
            int nCount = StringToInt(strTest);
            if (nCount < 1 || nCount > 30)
            {
                return false;
            }

            byte[] bArrKeyCode = new byte[100];
            Array.Clear(bArrKeyCode, 0, bArrKeyCode.Length);
            ushort nLength = (ushort)(nCount*3);
            ret = VkdllFunc.VikeyReadData(m_nIndex, 24, nLength, bArrKeyCode);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return false;
            }
            for (int i = 0; i < nCount; i++)
            {
                bArrKeyCode[3 * i + 2] = ((byte)'&');
            }
            strRet = ByteToString(bArrKeyCode);
            return true;
        }

        // 加密锁锁定
        public bool AddLock(string strID)
        {
            if (!LogVk()) return false;
            if (!InitID()) return false;
            if (m_strID.Length < 1 || m_strID.Equals(strID))
            {
                string strLock = "lock";
                ushort nLock = 4;
                byte[] bLock = StringToByte(strLock);
                uint ret = VkdllFunc.VikeyWriteData(m_nIndex, 650, nLock, bLock);
                if (ret != VkdllFunc.VIKEY_SUCCESS)
                {
                    LogOffVk();
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// A dongle with an empty or different hardware ID counts as locked. Otherwise the result
        /// is true only when the stored area contains the lock text.
        /// </summary>
        public bool GetIsLock(string strID)
        {
            if (!LogVk()) return false;
            if (!InitID()) return false;
            if (m_strID.Length < 1 || !m_strID.Equals(strID)) return true;
            byte[] bGetLock = new byte[5];
            ushort nLock = 4;
            Array.Clear(bGetLock, 0, 5);
            uint ret = VkdllFunc.VikeyReadData(m_nIndex, 650, nLock, bGetLock);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return false;
            }
            string strLock = ByteToString(bGetLock);
            if (strLock.IndexOf("lock") > -1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Clears the lock by writing 4 zero bytes, and only for a matching hardware ID.
        /// </summary>
        public bool RelieveLock(string strID)
        {
            if (!LogVk()) return false;
            if (!InitID()) return false;
            if (m_strID.Length < 1 || !m_strID.Equals(strID)) return false;
            ushort nLock = 4;
            byte[] bLock = new byte[5];
            Array.Clear(bLock, 0, 5);
            uint ret = VkdllFunc.VikeyWriteData(m_nIndex, 650, nLock, bLock);
            if (ret != VkdllFunc.VIKEY_SUCCESS)
            {
                LogOffVk();
                return false;
            }
            return true;

        }

        // 加密锁加时间锁
        public bool RelieveDgTimeLock(string strID)
        {
            if (!LogVk()) return false;
            if (!InitID()) return false;
            if (m_strID.Length < 1 || !m_strID.Equals(strID)) return false;
            SetDeadLine(0, 0, 0);//time lock

            return true;
        }
        /// <summary>
        /// Non-digit characters after the leading '2' make StringToInt throw. Unlike the lock
        /// calls, an empty hardware ID matches here only when strID is also empty.
        /// </summary>
        public bool AddDgTimeLock(string strID,string strTime)//strTime = dbtime.ToString("yyyyMMdd");
        {
            if (strTime.Length != 8) { return false; }
            string strStart = strTime.Substring(0, 1);
            if (!strStart.Equals("2")) { return false; }
            if (!LogVk()) return false;
            if (!InitID()) return false;
            if (!m_strID.Equals(strID)) return false;
            int nTestNum = 0;
            int nYear = 0, nRi = 0;
            nTestNum = StringToInt(strTime.Substring(0, 4));
            nYear = StringToInt(strTime.Substring(4, 2));
            nRi = StringToInt(strTime.Substring(6, 2));
            SetDeadLine(nTestNum,nYear, nRi);//time lock
            return true;
        }

        #endregion

        private bool m_bIsConnected;
        /// <summary>
        /// Shared by every instance and replaced by SetViPassword; it is read at each new login.
        /// </summary>
        public static string m_strADMIN_PSW = "ADMIN_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Relative path, resolved against the process's current directory.
        /// </summary>
        private static string m_strKllicensedateFile = "kllicensedate";
        /// <summary>
        /// Key character XORed with each character of a license line longer than 8 characters.
        /// </summary>
        private const char CH_KEY = ']';
        /// <summary>
        /// Static, so one running InitDog or Check on any instance makes all the others return 0.
        /// </summary>
        static bool bCheckNow = false;
        public const ushort ID_BUF_LEN = 17;
        public const ushort OTHER_DATA_BUF = 51;
    }
}
