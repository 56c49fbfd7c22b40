// Stand-in for the one-to-X sorter controllers on a serial line: the far end of a socat pty pair.
using System;

namespace SorterController
{
    /// <summary>
    /// socat PTY,link=/dev/ttyUSB8,raw,echo=0 EXEC:"mono SorterController.exe": reads the driver's frames on
    /// standard input, answers on standard output, logs each frame on standard error.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            new SorterControllerDevice().Run(Console.OpenStandardInput(), Console.OpenStandardOutput());
        }
    }
}
