/*
 * Adapts MyTcpSocket to IRfidClient. Connect builds the socket from a "host:port" string. Each
 * received text chunk is split into lines, cleaned, and raised through TagsReport one tag at a
 * time.
 */
using NLog;
using System;

namespace DalreNo.TcpClient
{
    public class TcpRfidClient : IRfidClient
    {
        NLog.ILogger _logger = LogManager.GetCurrentClassLogger();
        private MyTcpSocket tcpSocket;

        private bool opened;

        public bool Connect(string ip)
        {
            // Only an exact host:port pair is accepted; a string with no colon or with more than
            // one returns false without opening anything.
            var valss = ip.Split(':');
            if (valss.Length == 2)
            {
                this._logger.Info("开始链接tcp隧道机：" + valss[0] + ":" + valss[1]);
                tcpSocket = new MyTcpSocket(new IpPort { Ip = valss[0], Port = valss[1] })
                {
                    Title = "TCP-Rfid-Client",
                    ReceiveData = ReceiveData,
                    OnDisconnect = OnDisconnect
                };
                bool res = tcpSocket.Connect();
                opened = res;
                return res;
            }
            return false;
        }

        private void OnDisconnect()
        {
        }
        string lastrfid = "";
        private void ReceiveData(string str)
        {
            // Lines are split within one chunk only, so a tag cut across two reads arrives as two
            // pieces. Example: "A1\r\nB2\n\0" reports A1 and B2; Trim drops the \r, and the last
            // piece "\0" becomes empty once TrimEnd removes it, so it is skipped.
            var tags = str.Split('\n');
            foreach (var item in tags)
            {
                var one = item.Trim().TrimEnd(new char[] { '\0' });
                if (string.IsNullOrEmpty(one)) continue;
                if (string.IsNullOrEmpty(one)) continue;
                TagsReport?.Invoke(one);
            }
        }

        public void Close()
        {
            tcpSocket?.Dispose();
        }

        public event Action<string> TagsReport;

        public string Brand
        {
            get
            {
                return "TcpRfidClient";
            }
        }

        public string Title
        {
            get
            {
                return "其他-隧道机";
            }
        }

        /// <summary>
        /// Returns the result of the last Connect; no other member changes it.
        /// </summary>
        public bool IsOpen()
        {
            return opened;
        }
    }
}
