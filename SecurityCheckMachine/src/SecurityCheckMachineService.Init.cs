using common;
using common.TcpHelper;

namespace SecurityCheckMachine
{
    public static partial class SecurityCheckMachineService
    {
        private static TcpServer _server;

        /// <summary>
        /// 开启安检机服务端：the X-ray machine connects to the station on the port of [Norrarel] anjjPort
        /// (9101 when unset), sends its verdicts there and takes the codes sent to it.
        /// </summary>
        public static void Init()
        {
            var port = int.Parse(NorrarelSetting.Instance.Get("Norrarel", "anjjPort", "9101"));
            _norrarelLog.LogDebug($"开启安检机服务端，端口：{port}");
            _server = new TcpServer(port, OnSocketConnect, OnDataReceive);
            _server.Start();
        }
    }
}
