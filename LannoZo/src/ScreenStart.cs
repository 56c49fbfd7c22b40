using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using common;
using Configuration;
using Global;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using NORRAREL.Automation.Model.HttpModel;
using RaltaTix;

namespace LannoZo
{
    /// <summary>
    /// What every screen needs before its form: settings, gateway addresses, login, the device socket, the gateway
    /// websockets and the web view for the screen's page.
    /// </summary>
    public static class ScreenStart
    {
        /// <summary>
        /// The gateway links of this program, started by Run.
        /// </summary>
        public static MyWebSocketClass WebSocket { get; private set; }

        /// <summary>
        /// 076's Init ran: it hooks every monitor websocket the process opens after it.
        /// </summary>
        private static bool syncConfigStarted;

        static ScreenStart()
        {
            // 一分几分拣驱动（078 GaldaLor，在程序旁时）：注册驱动，挂上各界面的加载事件
            Type.GetType("GaldaLor.GaldaLorService, GaldaLor")?.GetMethod("Init")?.Invoke(null, null);
        }

        /// <summary>
        /// Runs a screen whose form takes the web view of its page.
        /// </summary>
        public static void Run(string[] args, string address, Func<NorrarelWebView, Form> createForm, Action<MyWebSocketClass, Form> registerCallBacks = null, string systemType = null)
        {
            Run(args, address, url => createForm(new NorrarelWebView(url)), registerCallBacks, systemType);
        }

        /// <summary>
        /// Runs a screen whose form makes its web view from the page address. args: user and password (else the
        /// settings' [Login] UserName/PassWord in Config/NorrarelSetting.ini).
        /// </summary>
        public static void Run(string[] args, string address, Func<string, Form> createForm, Action<MyWebSocketClass, Form> registerCallBacks = null, string systemType = null)
        {
            Form form = Start(args, address, createForm, registerCallBacks, systemType);
            if (form != null)
            {
                Application.Run(form);
                MainMonitor.OnStop();
            }
        }

        /// <summary>
        /// Everything Run does before showing the form; null when the login fails.
        /// </summary>
        public static Form Start(string[] args, string address, Func<string, Form> createForm, Action<MyWebSocketClass, Form> registerCallBacks = null, string systemType = null)
        {
            InitialConfig.Init();
            ServiceConfigHelper.InitServerIP();
            ServiceConfigHelper.InitServerMonitorIP();

            string user = args.Length > 0 ? args[0] : NorrarelSetting.Instance.Get("Login", "UserName", "");
            string password = args.Length > 1 ? args[1] : NorrarelSetting.Instance.Get("Login", "PassWord", "");
            string mac = GlobalConfig.LocalMac;
            string ip = GlobalConfig.LocalIPv4;
            var response = new HttpFacade().Login(new BaseRequest<LoginRequest>
            {
                devMac = mac,
                devType = "0",
                body = new LoginRequest { userName = user, password = password, mac = mac }
            });
            if (!response.isSuccess)
            {
                LogHelper.WriteLog("登录失败：" + response.respMessage);
                MessageBox.Show(response.respMessage, "登录失败");
                return null;
            }
            var login = new LoginData_Return
            {
                orgCode = response.data.orgCode,
                orgName = response.data.orgName,
                userCode = response.data.userCode,
                userName = response.data.userName,
                employeeName = response.data.employeeName,
                UserID = response.data.UserId
            };
            string macAndIp = mac + "_" + ip;
            GlobalConfig.InitParam(mac, ip, macAndIp, GlobalConfig.HCNetSDKUserID, GlobalConfig.MelnoNexSDKUserID, login);
            // 终端信息采集与远程命令（条码威视）
            MainMonitor.OnStart("", Environment.UserDomainName, "codevision", login.orgCode, login.orgName);

            Form form = createForm(address);

            // 设备服务（HKSocket）的消息交给窗体
            var receive = Handler(form, typeof(object), typeof(ReceiveDataEventArgs));
            HKSocket hkSocket = HKSocket.GetHKSocket();
            if (receive != null)
            {
                hkSocket.OnReceiveData += (EventHandler<ReceiveDataEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<ReceiveDataEventArgs>), form, receive);
            }

            // 监控管理配置同步（076 Norrarel.SyncConfig，在程序旁时，一次）：挂上监控网关websocket的消息，同步本机配置；同步失败记日志，界面照常打开
            if (!syncConfigStarted)
            {
                syncConfigStarted = true;
                try
                {
                    Type.GetType("Norrarel.SyncConfig.MonitorReceiverMessageParse, Norrarel.SyncConfig")?.GetMethod("Init")?.Invoke(null, null);
                }
                catch (TargetInvocationException ex)
                {
                    LogHelper.Error("监控管理配置同步失败", ex.InnerException);
                }
            }

            // 业务网关与监控网关websocket
            WebSocket = new MyWebSocketClass();
            registerCallBacks?.Invoke(WebSocket, form);
            WebSocket.StartWebSocket(string.Format("ws://{0}/Norrarel_BusiGateway/client/ws/{1}/{2}", ServiceConfigHelper.ServerIP, mac, 1), mac);
            WebSocket.StartDeviceMonitorWebSocket(string.Format("ws://{0}/Norrarel_MonitorGateway/client/ws/{1}/{2}", ServiceConfigHelper.ServerMonitorIP, mac, 3), mac);

            Call(form, "setParam", login, macAndIp, mac, ip, GlobalConfig.HCNetSDKUserID);
            Call(form, "SetConfigData", GlobalConfig.SoundInfo, GlobalConfig.ScanSystemType, systemType);

            // 页面加载完成即 Vue mounted
            NorrarelWebView view = form.Controls.OfType<NorrarelWebView>().FirstOrDefault();
            if (view != null)
            {
                var mounted = form.GetType().GetMethod("VueMounted", Type.EmptyTypes);
                if (mounted != null)
                {
                    view.VueMounted += (Action)Delegate.CreateDelegate(typeof(Action), form, mounted);
                }
                view.webBrowser.FrameLoadEnd += (sender, e) => view.BeginInvoke(new Action(view.Mounted));
            }
            return form;
        }

        /// <summary>
        /// The form's public method taking these parameter types, whatever its name.
        /// </summary>
        private static MethodInfo Handler(Form form, params Type[] parameterTypes)
        {
            return form.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes));
        }

        /// <summary>
        /// Calls the form's method of that name (any case) with the values its parameters take: the values of the
        /// parameter's type, in the order given.
        /// </summary>
        private static void Call(Form form, string name, params object[] values)
        {
            var method = form.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
            if (method == null)
            {
                return;
            }
            var remaining = values.ToList();
            var arguments = method.GetParameters().Select(p =>
            {
                var value = remaining.FirstOrDefault(v => v == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(v));
                remaining.Remove(value);
                return value;
            }).ToArray();
            method.Invoke(form, arguments);
        }
    }
}
