// Stand-in for the one-to-X sorter controllers on a serial line: the far end of a socat pty pair.
using System;

namespace SorterController
{
    /// <summary>
    /// socat PTY,link=/dev/ttyUSB8,raw,echo=0 EXEC:"mono SorterController.exe": reads the driver's frames on
    /// standard input, answers on standard output, logs each frame on standard error.
    /// SorterController.exe connect PORT [星节|君安]: the network controller, joined to a driver's listener on
    /// 127.0.0.1:PORT, until the driver closes the link.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "connect")
            {
                var device = new SorterControllerDevice { Supplier = args.Length > 2 ? args[2] : null };
                var stream = new System.Net.Sockets.TcpClient("127.0.0.1", int.Parse(args[1])).GetStream();
                device.Run(stream, stream);
                return;
            }
            new SorterControllerDevice().Run(Console.OpenStandardInput(), Console.OpenStandardOutput());
        }
    }
}
