// Stand-in for the RFID tunnel reader (a device, not to be had here): listens on 127.0.0.1:<port> (47001) and sends
// every connected client the tags the user gives, one per line ("EPC\n"): typed on stdin, or the lines of a file
// sent to each client as it connects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RfidReader
{
    internal static class Program
    {
        private static readonly List<Socket> Clients = new List<Socket>();

        private static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 47001;
            string file = args.Length > 1 ? args[1] : null;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"reader on 127.0.0.1:{port}" + (file == null ? ", tags from stdin" : ", tags from " + file));
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptSocket();
                    Console.WriteLine("client " + client.RemoteEndPoint);
                    lock (Clients) Clients.Add(client);
                    if (file != null)
                    {
                        foreach (var tag in File.ReadAllLines(file)) Send(tag);
                    }
                }
            }) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Send(line);
            }
            if (file != null) Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void Send(string tag)
        {
            tag = tag.Trim();
            if (tag.Length == 0) return;
            var bytes = Encoding.ASCII.GetBytes(tag + "\n");
            lock (Clients)
            {
                foreach (var client in Clients.ToArray())
                {
                    try
                    {
                        client.Send(bytes);
                        Console.WriteLine("sent " + tag);
                    }
                    catch (SocketException)
                    {
                        Clients.Remove(client);
                    }
                }
            }
        }
    }
}
