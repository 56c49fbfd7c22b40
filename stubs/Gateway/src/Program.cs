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
        /// settings name (default 8080 8081 8082). Uploads are appended to uploads.log in the
        /// current directory.
        /// </summary>
        public static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json");
            int[] ports = args.Length > 1 ? args.Skip(1).Select(int.Parse).ToArray() : new[] { 8080, 8081, 8082 };
            var server = GatewayServer.Load(dataFile);
            server.UploadLogPath = Path.GetFullPath("uploads.log");
            server.Start(ports);
            Console.WriteLine("gateway stand-in on 127.0.0.1:{0}, data {1}, uploads logged to {2}", string.Join(",", ports), dataFile, server.UploadLogPath);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
