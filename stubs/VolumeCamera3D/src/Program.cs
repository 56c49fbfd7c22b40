// Stand-in for the 3D line-laser volume camera (047 IxraNia): each line "LENGTH WIDTH HEIGHT" (millimetres) on
// standard input is sent as one measured parcel on the data channel.
using System;
using System.Globalization;
using System.Threading;

namespace VolumeCamera3D
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var camera = new StandInCamera(args.Length > 0 ? args[0] : "127.0.0.1");
            camera.Start();
            Console.WriteLine($"3D camera stand-in: discovery udp :{StandInCamera.DiscoveryPort}, control tcp :{camera.ControlPort}, data tcp :{camera.DataPort}");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length != 3) { Console.WriteLine("usage: LENGTH WIDTH HEIGHT (mm)"); continue; }
                int sent = camera.SendVolume(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
                Console.WriteLine($"volume {p[0]} x {p[1]} x {p[2]} mm sent to {sent} client(s)");
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
