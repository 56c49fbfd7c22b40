// Stand-in for the LED board (electronic screen): TCP and UDP on one port of 127.0.0.1.
using System;
using System.Threading;

namespace LedBoard
{
    /// <summary>
    /// mono LedBoard.exe [port]: listens on TCP and UDP 127.0.0.1:port (default 5005) and prints what each frame
    /// the station sends puts on the board, one line per frame.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var board = new LedBoardDevice { Log = Console.Out };
            board.Start(args.Length > 0 ? int.Parse(args[0]) : 5005);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
