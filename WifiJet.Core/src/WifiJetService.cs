/*
 * Picks a TCP or serial-port connection to a code-printing machine at startup, then hooks scanned
 * package codes from the outbound scan form so that each one is trimmed and sent for printing.
 * Init decides the transport: a numeric configured server port starts the TCP helper, otherwise
 * serial settings are read from an ini file. Both paths register log callbacks on the chosen
 * helper and subscribe to the form-load event, so each loaded form's code event is routed to the
 * matching send method. Incoming bytes are logged in hex and re-raised through ReceiveData, and
 * isTcp picks the transport for SendReceiveSuccess.
 */
using common;
using log4net;
using PostSharp.Patterns.Utilities;
using ScanForOutbound_GetOff;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace WifiJet.Core
{

    [AvoidDuplicatedExceptionLogging]
    public static class WifiJetService
    {
        static Ini iniConfig;
        const string configPath = "./config/WifiJet.ini";
        /// <summary>
        /// Set only when the TCP path is chosen in Init; SendReceiveSuccess reads it to choose
        /// which helper sends the reply.
        /// </summary>
        static bool isTcp;
        public static event Action<byte[]> ReceiveData;
        public static event Action<string, string> SendCode;
        static readonly ILog log;
        static WifiJetService()
        {
            iniConfig = null;
            isTcp = false;
            log = LogManager.GetLogger(typeof(WifiJetService));
        }

        [InjectionMethod]
        public static void Init()
        {
            // Defaults the port to 47000 only when no port is set and UseCom isn't "1"; the saved
            // default then makes the TCP branch below run.
            if (string.IsNullOrEmpty(WifiJetServiceConfig.Default.ServerPort) &&
                WifiJetServiceConfig.Default.UseCom != "1")
            {
                WifiJetServiceConfig.Default.ServerPort = "47000";
                NorrarelSetting.Instance.Save();
            }

            // Any port that parses as an integer wins over the serial settings, so a numeric port
            // starts TCP even when UseCom is "1".
            if (int.TryParse(WifiJetServiceConfig.Default.ServerPort, out int port))
            {
                InitTcp(port);
                isTcp = true;
                LogHelper.WriteLog($"开启TCP喷码机服务器，端口为: {port}");
                return;
            }

            // Without the ini file neither transport is started and no form handler is subscribed.
            if (!File.Exists(configPath))
            {
                return;
            }
            iniConfig = new Ini(configPath);

            var comName = iniConfig.GetValue("comName");
            // int.Parse throws if any of these values isn't a valid integer, which ends Init
            // before the port is opened.
            var baudRate = int.Parse(iniConfig.GetValue("baudRate"));
            var parity = int.Parse(iniConfig.GetValue("parity"));
            var dataBits = int.Parse(iniConfig.GetValue("dataBits"));
            var stopBits = int.Parse(iniConfig.GetValue("stopBits"));
            LogHelper.WriteLog("初始化串口喷码机");
            Init(comName, baudRate, parity, dataBits, stopBits);
        }

        public static void Init(string comName, int baudRate, int parity, int dataBits, int stopBits)
        {
            // Plain assignment replaces any earlier serial callbacks, whereas InitTcp adds its
            // callbacks with +=.
            WifiJetHelper.SendDataLog = SendDataLog;
            WifiJetHelper.ReceiveDataLog = ReceiveDataLog;
            WifiJetHelper.Init(comName, baudRate, parity, dataBits, stopBits);
            // Each form loaded after this point gets the serial send handler attached to its code
            // event.
            ScanForOutboundGetOffCore.ScanForOutbound_GetOffFormLoad += Form1_ScanForOutbound_GetOffFormLoad;
        }
        public static void InitTcp(int port)
        {
            WifiJetTcpHelper.SendDataLog += SendDataLog;
            WifiJetTcpHelper.ReceiveDataLog += ReceiveDataLog;
            WifiJetTcpHelper.Init(port);
            ScanForOutboundGetOffCore.ScanForOutbound_GetOffFormLoad += Form1_ScanForOutbound_TcpGetOffFormLoad;
        }

        static void Form1_ScanForOutbound_GetOffFormLoad(ScanForOutboundGetOffCore obj) =>
            obj.OnGetNorrarelPackageCode += Obj_OnScanKeypressEnter;
        static void Form1_ScanForOutbound_TcpGetOffFormLoad(ScanForOutboundGetOffCore obj) =>
            obj.OnGetNorrarelPackageCode += Obj_OnTcpScanKeypressEnter;

        /// <summary>
        /// TCP 喷印
        /// </summary>
        /// <param name="str"></param>
        public static void Obj_OnTcpScanKeypressEnter(string str)
        {
            // The raw code is logged and passed to SendCode together with the trimmed one, and
            // both go to the TCP helper as text number 5.
            var fixedStr = FixStr(str);
            LogHelper.MethodInfo.LogDebug("喷码机发送文本: " + str);
            OnSendCode(str, fixedStr);
            WifiJetTcpHelper.SendText(5, str, fixedStr);
        }

        /// <summary>
        /// 串口喷印
        /// </summary>
        /// <param name="str"></param>
        static void Obj_OnScanKeypressEnter(string str)
        {
            // The serial path sends only the trimmed code, after a reset and a 20 ms pause.
            str = FixStr(str);
            LogHelper.MethodInfo.LogDebug($"喷码机发送文本：{str}");
            WifiJetTcpHelper.SendReset();
            Thread.Sleep(20);
            WifiJetHelper.SendText(5, str);
        }

        /// <summary>
        /// With a regex set, the first match is kept, or an empty string if nothing matches.
        /// Otherwise only the first matching skip prefix is removed: with a skip list of "AB",
        /// "AB123" becomes "123".
        /// </summary>
        static string FixStr(string str)
        {
            if (!string.IsNullOrEmpty(WifiJetServiceConfig.Default.PCodeRegex))
            {
                str = Regex.Match(str, WifiJetServiceConfig.Default.PCodeRegex).Value;
            }
            else
            {
                var skip = WifiJetServiceConfig.Default.GetSkip();
                foreach (var item in skip)
                {
                    if (str.StartsWith(item))
                    {
                        str = str.Substring(item.Length);
                        break;
                    }
                }
            }

            return str;
        }

        public static void ReceiveDataLog(byte[] obj)
        {
            OnReceiveData(obj);
            // Bytes are written as a comma-separated hex list, for example "0x16, 0x2A".
            LogHelper.WriteLog("喷码机接收数据: " + BufferToString(obj));
        }
        static void SendDataLog(byte[] obj) =>
            LogHelper.WriteLog("喷码机发送数据: " + BufferToString(obj));

        public static void SendText(byte textNo, string msg)
        {
            // Starts the serial send on a thread-pool task and returns without waiting for it to
            // finish.
            _ = Task.Factory.StartNew(() =>
            {
                WifiJetHelper.SendText(textNo, msg);
            });
        }

        static string BufferToString(byte[] buffer) =>
            string.Join(", ", buffer.Select(f => $"0x{f:X2}"));

        static void OnReceiveData(byte[] arg1) => ReceiveData?.Invoke(arg1);

        /// <summary>
        /// 返回成功
        /// </summary>
        public static void SendReceiveSuccess()
        {
            // Both transports send the same nine-byte reply; only the helper that sends it
            // differs.
            if (isTcp)
            { 
                WifiJetTcpHelper.SendBytes(new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50, 0x41, 0x41, 0x09, 0x0D });
                return;
            }
            WifiJetHelper.SendBytes(new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50, 0x41, 0x41, 0x09, 0x0D });
        }

        static void OnSendCode(string arg1, string arg2) => SendCode?.Invoke(arg1, arg2);
    }
}
