/*
 * Exposes a static facade over one dongle collection shared by the whole process, so every call
 * reuses the same wrapper list and its cached logins. IniDog can first open two TCP clients, then
 * enumerates and initializes the dongles. Most other calls re-enumerate inside the collection
 * before acting. RelieveCnct stops the TCP clients.
 */
namespace RegLibrary
{
    class VKDogAdaptor
    {
        //初始化加密锁
        static VKDOGAPI.VKDogArr ytDogArr = new VKDOGAPI.VKDogArr();
        public static int IniDog(Judge_CALL_FUNC in_CallFunc = null, bool bCnt = false)
        {
            // When bCnt is set, the TCP clients are created and connected before enumeration;
            // RelieveCnct stops them.
            if (bCnt)
            {
                ytDogArr.Cnts();
            }
            ytDogArr.FindDog();
            // Returns how many dongles gave InitDog code 0 or 8, or 0 when none is attached.
            return ytDogArr.ArrIniDog(in_CallFunc);
        }
        //验证加密锁是否正确
        public static int Check(int sel)
        {
            return ytDogArr.ArrCheck(sel);
        }
        //获取加密锁序列号
        public static string GetSerialNum()
        {
            return ytDogArr.GetSerialNum();
        }
        //格式化加密锁
        public static void Reset()
        {
            ytDogArr.ReSetDog();
        }
        
        //修改加密锁密码
        public static void SetViPassword(string strPws)
        {
            // Replaces the admin password shared by every VKDog; dongles already logged in keep
            // their session until LogOffVk forces a new login.
            VKDOGAPI.VKDog.m_strADMIN_PSW = strPws;
        }

        public static bool GetSoftType(ref string strRet)
        {
            return ytDogArr.ArrGetSoftType(ref strRet);
        }

        // 加密锁锁定
        public static bool AddDgLock(string strID)
        {
            return ytDogArr.ArrAddLock(strID);
        }

        public static bool GetDgIsLock(string strID)
        {
            return ytDogArr.ArrGetIsLock(strID);
        }

        public static bool RelieveDgLock(string strID)
        {
            return ytDogArr.ArrRelieveLock(strID);
        }

        //时间锁
        public static bool RelieveDgTimeLock(string strID)
        {
            return ytDogArr.ArrRelieveDgTimeLock(strID);
        }
        /// <summary>
        /// strTime must be eight characters beginning with '2', or the call returns false.
        /// </summary>
        public static bool AddDgTimeLock(string strID, string strTime)//strTime = dbtime.ToString("yyyyMMdd");
        {
            return ytDogArr.ArrAddDgTimeLock( strID,  strTime);
        }


        public static void RelieveCnct()
        {
             ytDogArr.SCnt();
        }
    }
}
