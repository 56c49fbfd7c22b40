using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using common;
using Gateway;
using LannoZo;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using RaltaTix;

namespace Norrarel.Tests
{
    // The station the screen fixtures start against: the gateway stand-in in-process on a free port, the station's
    // gateway settings (main, backup, WCS and monitor address) pointed at it and given back on Dispose.
    public class StationGateway : IDisposable
    {
        public readonly GatewayServer Gateway;
        public readonly int Port;
        /// <summary> No HKSocket was made yet: the settings' device port is a free one, given here. </summary>
        public readonly bool NewSocket;
        /// <summary> The device port the settings held before, when NewSocket. </summary>
        public readonly string SavedDevicePort;
        private readonly string savedServer, savedBack, savedWcs, savedMonitor;
        private readonly bool httpHelp;
        private readonly object savedUrl, savedClient;
        // HttpHelp (and CWebClient through its client) fixes the gateway address the first time it is used in the process.
        private static readonly FieldInfo HttpHelpUrl = typeof(HttpTransport.DataService.HttpHelp).GetField("URL", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo HttpHelpClient = typeof(HttpTransport.DataService.HttpHelp).GetField("ServerHttpClient");

        /// <param name="seed"> Changes the gateway's seed data before it starts. </param>
        /// <param name="devicePort"> Gives the device port a free one while no HKSocket is made. </param>
        /// <param name="httpHelp"> Points HttpHelp's address and client at the gateway too. </param>
        public StationGateway(Action<JObject> seed = null, bool devicePort = true, bool httpHelp = false)
        {
            Port = FreePort();
            Gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            seed?.Invoke(Gateway.Data);
            Gateway.Start(Port);
            var config = ToolsSystemConfig.GetConfig();
            savedServer = config.ServerConfig.ServerPort;
            savedBack = config.ServerConfig.ServerBackPort;
            savedWcs = config.WscConfig.WcsPort;
            savedMonitor = config.MonitorConfig.MonitorPort;
            config.ServerConfig.ServerState = 1;
            config.ServerConfig.ServerPort = config.ServerConfig.ServerBackPort = config.WscConfig.WcsPort = config.MonitorConfig.MonitorPort = Port.ToString();
            // HKSocket is made once per process, for the port in the settings then.
            NewSocket = devicePort && typeof(HKSocket).GetField("hkSocket", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) == null;
            if (NewSocket)
            {
                SavedDevicePort = config.DwsTcpConfig.DWStcpPort;
                config.DwsTcpConfig.DWStcpPort = FreePort().ToString();
            }
            this.httpHelp = httpHelp;
            if (httpHelp)
            {
                savedUrl = HttpHelpUrl.GetValue(null);
                HttpHelpUrl.SetValue(null, "http://127.0.0.1:" + Port + "/");
                savedClient = HttpHelpClient.GetValue(null);
                HttpHelpClient.SetValue(null, new System.Net.Http.HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + Port + "/") });
            }
        }

        public void Dispose()
        {
            Gateway.Stop();
            var config = ToolsSystemConfig.GetConfig();
            config.ServerConfig.ServerPort = savedServer;
            config.ServerConfig.ServerBackPort = savedBack;
            config.WscConfig.WcsPort = savedWcs;
            config.MonitorConfig.MonitorPort = savedMonitor;
            if (httpHelp)
            {
                HttpHelpUrl.SetValue(null, savedUrl);
                HttpHelpClient.SetValue(null, savedClient);
            }
        }

        /// <summary> Shows the screen start makes on a window thread of its own that pumps its messages as Program's does
        /// (a screen changes its lists through Invoke on the first open form, which a test thread would wait on forever). </summary>
        public static T ShowOnWindowThread<T>(Func<T> start) where T : Form
        {
            T form = null;
            Exception failed = null;
            var shown = new ManualResetEventSlim();
            var window = new Thread(() =>
            {
                try
                {
                    form = start();
                    form.Show();
                }
                catch (Exception e)
                {
                    failed = e;
                }
                shown.Set();
                Application.Run();
            }) { IsBackground = true };
            window.SetApartmentState(ApartmentState.STA);
            window.Start();
            shown.Wait();
            if (failed != null)
            {
                throw new InvalidOperationException("the screen did not start", failed);
            }
            return form;
        }

        /// <summary> Closes a form of ShowOnWindowThread and ends its thread. </summary>
        public static void CloseOnWindowThread(Form form)
        {
            form.Invoke(new Action(() =>
            {
                form.Close();
                form.Dispose();
                Application.ExitThread();
            }));
        }

        /// <summary> Stops what the screen start left running: the monitor and the timers of its gateway link. </summary>
        public static void StopScreenLinks()
        {
            MainMonitor.OnStop();
            StopTimers(ScreenStart.WebSocket);
        }

        /// <summary> The client keeps its heartbeat and probe timers for good: stop them so they do not reach into the next gateway. </summary>
        public static void StopTimers(MyWebSocketClass client)
        {
            foreach (var field in typeof(MyWebSocketClass).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(System.Timers.Timer)))
            {
                (field.GetValue(client) as System.Timers.Timer)?.Dispose();
            }
        }

        // The system may give a released port again: no port is handed out twice in a process,
        // so a test's gateway and its TCP channels never get the same one.
        private static readonly HashSet<int> HandedOut = new HashSet<int>();

        public static int FreePort()
        {
            lock (HandedOut)
            {
                while (true)
                {
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    if (HandedOut.Add(port))
                    {
                        return port;
                    }
                }
            }
        }
    }
}
