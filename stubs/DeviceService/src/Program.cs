// Stand-in for the DWS/camera service program: start, then type scan lines (or give a file of them).
using System;
using System.IO;

namespace DeviceService
{
    public static class Program
    {
        /// <summary>
        /// DeviceService.exe [--port N] [--file FILE]: listens on 127.0.0.1:N (default 9000, the
        /// client's DwsTcpConfig), sends the lines of FILE once a client has connected, then the lines typed on standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 9000;
            string file = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--file") file = args[i + 1];
            }
            var server = new DeviceServiceServer(port);
            server.Start();
            Console.WriteLine("lines: scan CODE [WEIGHT] [LxWxH] [CAMERA] | send TYPE {json} | weight KG | quit");
            if (file != null)
            {
                // The file's lines go out once the client is connected.
                while (server.ClientCount == 0) System.Threading.Thread.Sleep(100);
                foreach (var line in File.ReadAllLines(file))
                {
                    if (!server.Feed(line)) Console.WriteLine("? " + line);
                }
            }
            string input;
            while ((input = Console.ReadLine()) != null && input.Trim() != "quit")
            {
                try
                {
                    if (!server.Feed(input)) Console.WriteLine("? " + input);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("? " + ex.Message);
                }
            }
            server.Stop();
            return 0;
        }
    }
}
