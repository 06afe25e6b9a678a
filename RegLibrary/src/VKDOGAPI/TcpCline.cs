using System;
using System.IO;
using System.Net.Sockets;

namespace VKDOGAPI
{
    class TcpCline
    {
        TcpClient m_Client;

        //追加一行日志
        public static void WriteLogExA(string strText, string strFileName)
        {
            File.AppendAllText(strFileName, strText + Environment.NewLine);
        }

        //连接服务器，不阻塞调用者；连不上不算错误
        public void ConnectServer(string strIp, int nPort)
        {
            m_Client = new TcpClient();
            // The continuation reads the exception, so a failed connect is neither thrown nor left
            // unobserved.
            m_Client.ConnectAsync(strIp, nPort).ContinueWith(t => { _ = t.Exception; });
        }

        public void Stop()
        {
            if (m_Client != null) { m_Client.Close(); }
            m_Client = null;
        }
    }
}
