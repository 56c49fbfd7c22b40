// Stand-in for the X-ray security-check machine: connects to the station and answers each code sent to it.
using System;

namespace XRayMachine
{
    /// <summary>
    /// mono XRayMachine.exe [port] [host]: connects to host:port (default 127.0.0.1:9101), then reads commands on
    /// standard input: "ng CODE" (that code fails the check), "ok CODE", "bad CODE" (its answer goes out without ETX).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var machine = new XRayMachineDevice { Log = Console.Out };
            machine.Connect(args.Length > 1 ? args[1] : "127.0.0.1", args.Length > 0 ? int.Parse(args[0]) : 9101);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                machine.Feed(line);
            }
        }
    }
}
