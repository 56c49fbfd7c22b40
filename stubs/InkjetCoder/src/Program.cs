// Stand-in for the inkjet coder: connects to the station's coder server and prints what it is sent.
using System;

namespace InkjetCoder
{
    /// <summary>
    /// mono InkjetCoder.exe [port] [host]: connects to host:port (default 127.0.0.1:47000), sends its settings, prints
    /// each job it is sent and reports it printed; standard input takes "config BRAND MODEL SERIAL IP", "fault N",
    /// "heartbeat".
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var coder = new InkjetCoderDevice { Log = Console.Out };
            coder.Connect(args.Length > 1 ? args[1] : "127.0.0.1", args.Length > 0 ? int.Parse(args[0]) : 47000);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                coder.Feed(line);
            }
        }
    }
}
