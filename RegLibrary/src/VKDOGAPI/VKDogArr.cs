/*
 * Keeps one VKDog per enumerated dongle and runs each operation over them. FindDog keeps the list,
 * and with it the cached logins, when the native count equals the number of logged-in wrappers.
 * Otherwise it rebuilds fresh wrappers for indexes 0 to n-1. Most Arr methods enumerate first and
 * stop at the first dongle that returns true. Cnts and SCnt manage two TCP clients that are
 * separate from the dongles.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace VKDOGAPI
{
    class VKDogArr
    {
        List<VKDog> ytDogArr = new List<VKDog>();

        /// <summary>
        /// VikeyFind's status is not checked; if it fails, numint stays 0 and the list is cleared.
        /// With two dongles both logged in and a count of 2, the list is kept. If one of them had
        /// logged off, both wrappers are replaced and must log in again.
        /// </summary>
        public int FindDog()
        {
            uint numint = 0;
            VkdllFunc.VikeyFind(ref numint);
            int ncount = 0;
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.IsLog())
                {
                    ncount++;
                }
            }
            if (numint == ncount && numint != 0)
            {
                return (int)numint;
            }
            else
            {
                ytDogArr.Clear();
                for (uint i = 0; i < numint; i++)
                {
                    VKDog m_VKDog = new VKDog();
                    m_VKDog.m_nIndex = (ushort)i;
                    ytDogArr.Add(m_VKDog);
                }
                return (int)numint;
            }
        }

        public  int ArrIniDog(RegLibrary.Judge_CALL_FUNC in_CallFunc = null)
        {
            // With no dongle found, this returns 0 and the callback is not called.
            if(FindDog() < 1){return 0;}
            bool isInvild = false;
            int nRet = 0;
            int nCount = ytDogArr.Count;
            for (int i = 0; i < nCount; i++)
            {
                int nNum = ytDogArr[i].InitDog();
                // Code 8 still counts the dongle as found, but it also marks the set so the
                // callback fires once after the loop.
                if (nNum == 0 || 8 == nNum)
                {
                    ++nRet;
                    if (8 == nNum)
                    {
                        isInvild = true;
                    }
                }
            }
            if (isInvild && in_CallFunc != null)
            {
                in_CallFunc();
            }
            return nRet;
        }
        /// <summary>
        /// Returns 0 if any dongle accepts nSel, otherwise the last dongle's code, or 1 when no
        /// dongle is attached.
        /// </summary>
        public int ArrCheck(int nSel)
        {
            int nret = 1;
            bool bRight = false;
            FindDog();
            if (ytDogArr.Count != 0)
            {
                foreach (VKDog m_VKDog in ytDogArr)
                {
                    nret = m_VKDog.Check(nSel);
                    if (nret == 0)
                    {
                        bRight = true;
                        break;
                    }
                }
            }
            if(bRight)
            {
                return 0;
            }
            else
            {
                return nret;
            }
        }
        public int GetSize()
        {
            if (IsEmpty()) { return 0; }

            return ytDogArr.Count;
        }
        public bool IsEmpty()
        {
            // Enumerates only when the list is empty, so cached wrappers are reused.
            if (ytDogArr.Count == 0) FindDog();
            if (ytDogArr.Count == 0) return true;
            return false;
        }

        /// <summary>
        /// Returns the number of successful resets. Every dongle is logged off afterwards, so the
        /// next access logs in again with the current admin password.
        /// </summary>
        public int ReSetDog()
        {
            FindDog();
            int nNum = 0;
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if(m_VKDog.ReSetDog())
                {
                    nNum++;
                }
                m_VKDog.LogOffVk();
            }
            return nNum;
        }
        /// <summary>
        /// Uses only the first dongle. InitID's result is not checked, so a failure returns the
        /// previous ID, which is empty for a new wrapper.
        /// </summary>
        public string GetSerialNum()
        {
            FindDog();
            if (ytDogArr.Count == 0)
            {
                return "";
            }
            ytDogArr[0].InitID(); 
            return ytDogArr[0].m_strID;
        }
        public bool ArrGetSoftType(ref string strRet)
        {
            FindDog();
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.GetSoftType(ref strRet)) { return true; }
            }
            return false;
        }

        /// <summary>
        /// VKDog.AddLock also returns true for a different hardware ID once logged in, so the loop
        /// normally stops at the first dongle that logs in.
        /// </summary>
        public bool ArrAddLock(string strID)
        {
            FindDog();
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.AddLock(strID)) { return true; }
            }
            return false;
        }

        /// <summary>
        /// VKDog.GetIsLock reports true for a different or empty hardware ID, so any such logged-in
        /// dongle makes this true.
        /// </summary>
        public bool ArrGetIsLock(string strID)
        {
            FindDog();
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.GetIsLock(strID)) { return true; }
            }
            return false;
        }

        public bool ArrRelieveLock(string strID)
        {
            FindDog();
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.RelieveLock(strID)) { return true; }
            }
            return false;
        }

        public bool ArrRelieveDgTimeLock(string strID)
        {
            FindDog();
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.RelieveDgTimeLock(strID)) { return true; }
            }
            return false;
        }
        public bool ArrAddDgTimeLock(string strID, string time)
        {
            FindDog();
            foreach (VKDog m_VKDog in ytDogArr)
            {
                if (m_VKDog.AddDgTimeLock(strID,time)) { return true; }
            }
            return false;
        }

        TcpCline m_TcpCline1;
        TcpCline m_TcpCline2;

        /// <summary>
        /// Each call creates two new clients and replaces the earlier references without stopping
        /// them.
        /// </summary>
        public void Cnts()
        {
            m_TcpCline1 = new TcpCline();
            m_TcpCline2 = new TcpCline();
            m_TcpCline1.ConnectServer("203.0.113.10", 9009);
            m_TcpCline2.ConnectServer("203.0.113.11", 9009);
        }
        /// <summary>
        /// Stops whichever clients exist; the references are kept afterwards.
        /// </summary>
        public void SCnt()
        {
            if (m_TcpCline1 != null) { m_TcpCline1.Stop(); }
            if (m_TcpCline2 != null) { m_TcpCline2.Stop(); }
        }
    }
}
