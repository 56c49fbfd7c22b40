// Stand-in for the ERP's export API: the program. Usage: mono ExportApi.exe "<MariaDB connection string>" [port] [client id]
// (port 8180, client id PushExport by default); serves http://127.0.0.1:<port>/Api until stopped.
using System;
using System.Threading;
using Push.Core;

namespace ExportApi
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ExportApi \"<MariaDB connection string>\" [port] [client id]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8180;
            string clientId = args.Length > 2 ? args[2] : "PushExport";
            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "ExportApi", ServiceIp = "127.0.0.1", ServicePort = port });
            string url = ExportApiServer.Start(args[0], port, clientId);
            Console.WriteLine("serving " + url + " for agent ClientID=" + clientId);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
