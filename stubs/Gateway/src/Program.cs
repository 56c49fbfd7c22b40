// Stand-in for the company gateways: the program that runs the server.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Gateway
{
    public static class Program
    {
        /// <summary>
        /// Gateway.exe [data file] [port ...]: serves the seed data file (default gateway-data.json
        /// beside the program) on 127.0.0.1, on the business, WCS and monitor ports the client's
        /// settings name (default 8080 8081 8082), HTTP and websockets; a port written tcp:N is a
        /// JSON-over-TCP channel (default tcp:9081 WCS, tcp:9082 monitor). Uploads are appended to
        /// uploads.log in the current directory.
        /// </summary>
        public static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json");
            string[] given = args.Length > 1 ? args.Skip(1).ToArray() : new[] { "8080", "8081", "8082", "tcp:9081", "tcp:9082" };
            int[] ports = given.Where(p => !p.StartsWith("tcp:")).Select(int.Parse).ToArray();
            int[] tcpPorts = given.Where(p => p.StartsWith("tcp:")).Select(p => int.Parse(p.Substring(4))).ToArray();
            var server = GatewayServer.Load(dataFile);
            server.UploadLogPath = Path.GetFullPath("uploads.log");
            server.Start(ports);
            server.StartTcp(tcpPorts);
            Console.WriteLine("gateway stand-in on 127.0.0.1:{0}, tcp {3}, data {1}, uploads logged to {2}", string.Join(",", ports), dataFile, server.UploadLogPath, string.Join(",", tcpPorts));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
