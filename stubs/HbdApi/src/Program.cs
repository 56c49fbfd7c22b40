// Stand-in for the hbd API of 005 FENBEVIA: the program that runs the server on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace HbdApi
{
    /// <summary>
    /// mono HbdApi.exe [port] [data file]: serves the hbd API on 127.0.0.1:port (default 47003) from the data file
    /// (default hbd-data.json beside it) and prints each upload.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hbd-data.json");
            var port = args.Length > 0 ? int.Parse(args[0]) : 47003;
            new HbdApiServer(file) { Log = Console.Out }.Start(port);
            Console.WriteLine($"hbd API on http://127.0.0.1:{port}/ from {file}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
