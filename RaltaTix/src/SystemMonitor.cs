using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Timers;
using RaltaTix.entity;
using RaltaTix.utils;
using RaltaTix.DataCollector;
using RaltaTix.Cache;
using System.Management;
using Microsoft.Win32;
using System.Configuration;
using System.Security.Cryptography;

namespace RaltaTix
{
    /// <summary>
    /// Windows系统信息采集
    /// </summary>
    internal class SystemMonitor
    {
        #region 获取用户列表批量方法

        /// <summary>
        /// Declarations for the NetApi32 user enumeration calls. The buffer that NetUserEnum
        /// returns must be released with NetApiBufferFree.
        /// </summary>
        [DllImport("Netapi32.dll ")]
        private static extern int NetApiBufferFree(IntPtr Buffer);

        [DllImport("Netapi32.dll ")]
        private static extern int NetUserEnum([MarshalAs(UnmanagedType.LPWStr)] string servername, int level,
            int filter, out IntPtr bufptr, int prefmaxlen, out int entriesread, out int totalentries,
            out int resume_handle);
        //不带域的用户信息结构
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct USER_INFO_0
        {
            /// <summary>
            /// Level 0 layout, which carries only the account name, marshalled as a Unicode
            /// pointer.
            /// </summary>
            public string Username;
        } 
        #endregion


        /// <summary>
        /// Serialises collection runs, so a timer tick and the initial run at startup never
        /// overlap.
        /// </summary>
        public static object locker = new object();

        /// <summary>
        /// Lazy singleton. The private constructor keeps every caller on one instance, one timer
        /// and one set of collected data.
        /// </summary>
        private static readonly Lazy<SystemMonitor> _instance = new Lazy<SystemMonitor>(() => { return new SystemMonitor(); });
        public static SystemMonitor Instance { get { return _instance.Value; } }
        private SystemMonitor() { }

        public DataCollector.NetUserUtil class2 = new DataCollector.NetUserUtil();
        public DataCollector.ScreenSaver screenSaver = new DataCollector.ScreenSaver();

        //timer 定时器
        public System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// One data object is reused on every run, so fields that a later run fails to fill keep
        /// their values from the previous run.
        /// </summary>
        public WindowsSystemData win = new WindowsSystemData();
        public WindowsSystemUserInfoData winUser = new WindowsSystemUserInfoData();

        /// <summary>
        /// 获取本机IP
        /// </summary>
        /// <param name="netType">ipv4：InterNetwork   ipv6：InterNetworkV6  空：都有</param>
        /// <returns></returns>
        public List<string> GetLocalIpAddress(string netType)
        {
            // Resolves the host's own name through DNS, so the result depends on the resolver, not
            // directly on the adapters.
            IPAddress[] ips = Dns.GetHostAddresses(Dns.GetHostName());
            List<string> ipStr = new List<string>();
            // netType is compared with the AddressFamily enum name. For example, "InterNetwork"
            // selects IPv4 and "InterNetworkV6" selects IPv6.
            if (netType == string.Empty)
            {
                for (int i = 0; i < ips.Length; i++)
                {
                    ipStr.Add(ips[i].ToString());
                }
            }
            else
            {
                for (int i = 0; i < ips.Length; i++)
                {
                    if (ips[i].AddressFamily.ToString() == netType)
                    {
                        ipStr.Add(ips[i].ToString());
                    }
                }
            }
            return ipStr;
        }
        /// <summary>
        /// 获取本机所有用户
        /// </summary>
        /// <returns></returns>
        public List<UserInfo> GetSysUserNames()
        {
            int totalEntry;
            int resume;
            int userCount;
            List<RaltaTix.entity.UserInfo> UserLists = new List<RaltaTix.entity.UserInfo>();
            IntPtr userInfo;

            // Level 0 with the normal-account filter. A prefmaxlen of -1 asks for the whole list
            // in a single buffer, so the resume handle is not followed.
            NetUserEnum(null, 0, (int)DataCollector.NetUserFilter.FILTER_NORMAL_ACCOUNT, out userInfo,
           -1, out userCount, out totalEntry, out resume);
            // With no entries, nothing is freed and an empty list is returned.
            if (userCount > 0)
            {             
                long Disx;
                USER_INFO_0[] UserInfos = new USER_INFO_0[userCount];

                IntPtr tmp = userInfo;
                // The pointer is widened to long, so the arithmetic works in both 32-bit and
                // 64-bit processes.
                if (Environment.Is64BitProcess)
                {
                    //64位系统操作
                    Disx = tmp.ToInt64();
                }
                else
                {
                    Disx = tmp.ToInt32();
                 
                }
                for (int i = 0; i < userCount; i++)
                {
                    UserInfos[i] = (USER_INFO_0)Marshal.PtrToStructure(tmp, typeof(USER_INFO_0));
                    tmp = (IntPtr)(Disx + (i + 1) * Marshal.SizeOf(typeof(USER_INFO_0)));
                    // Detailed per-user fields come from NetUserUtil; the local group lookup
                    // result is not stored here.
                    var ret = class2.UserGetInfo(UserInfos[i].Username);
                    class2.UserGetLocalGroups(UserInfos[i].Username);

                    UserLists.Add(ret);
                }
                // Frees the enumeration buffer only after every entry has been copied into managed
                // structs.
                NetApiBufferFree(userInfo);
            }
            return UserLists;
        }
        
        /// <summary>
        /// times  单位毫秒   3600000为1小时
        /// Logindomain 登录电脑域  若为本地登录 则为hostname
        /// _applicationCode 监控应用类型参考
        /// Windows模块条码威视应用标识：CODEVISION
        /// Windows模块条码威视网关应用标识：CODEVISION_GATEWAY
        /// Windows模块好递应用标识：EXPRESS
        /// Windows模块尊者应用标识：ZUNZHE
        /// Windows模块妈妈驿站应用标识：MAMAYIZHAN
        /// Windows模块其它应用标识：OTHER
        /// </summary>
        public void StartOn(string times = "", string username = "", string appcode = "", string orgcode = "", string orgName = "", string appname = "")
        {
            // The random 0–1999 ms added to the interval spreads out uploads from many outlets
            // that start together.
            Random rd = new Random();
            int rdtime = rd.Next(0, 2000);
            // Interval precedence: the argument, then the "norrarelDataIntervalTime" setting, then
            // 3600000 ms (1 hour).
            if (string.IsNullOrEmpty(times))
            {
                times = ConfigurationManager.AppSettings["norrarelDataIntervalTime"].ToString();
            }

            if (string.IsNullOrEmpty(times))
            {
                times = "3600000";
            }

            if (!string.IsNullOrEmpty(username))
            {
                win.LoginUserName = username;
            }
            
            // An empty code maps to "other". An unlisted code matches no case and leaves
            // ApplicationCode and ApplicationName as they were.
            if (string.IsNullOrEmpty(appcode))
            {
                appcode = "other";
            }
            switch (appcode)
            {
                case "codevision":
                    win.ApplicationCode = "codevision";
                    win.ApplicationName = "条码威视";
                    break;
                case "zunzhe":
                    win.ApplicationCode = "zunzhe";
                    win.ApplicationName = "尊者";
                    break;
                case "express":
                    win.ApplicationCode = "express";
                    win.ApplicationName = "网点管家";
                    break;
                case "other":
                    win.ApplicationCode = "other";
                    win.ApplicationName = "其他";
                    break;
                case "codevision_gateway":
                    win.ApplicationCode = "codevision_gateway";
                    win.ApplicationName = "条码威视网关";
                    break;
                case "mamayizhan":
                    win.ApplicationCode = "mamayizhan";
                    win.ApplicationName = "妈妈驿站";
                    break;
                default:                
                    break;
            }            
            // A supplied appname overrides the display name picked by the switch.
            if (!string.IsNullOrEmpty(appname))
            {
                win.ApplicationName = appname;
            }

            win.OrgCode = orgcode;
            win.OrgName = orgName;
            // Convert.ToInt32 throws on a non-numeric interval before the timer is wired, so
            // nothing is scheduled.
            timer.Interval = Convert.ToInt32(times) + rdtime;//执行间隔时间,单位为毫秒  
            // The handler is added on each call, so calling StartOn twice makes each tick run
            // collection twice; the lock runs those in turn.
            timer.Elapsed += new System.Timers.ElapsedEventHandler(SystemMonitoring);
            timer.Enabled = true;
            timer.Start();

            // The first collection runs in the background right away, instead of waiting a full
            // interval.
            TaskExCum.Run(() =>
            {
                SystemMonitoring(null,null); 
            });
        }

        /// <summary>
        /// Only disables the timer; the Elapsed handler stays attached for a later restart.
        /// </summary>
        public void StopOn()
        {
            timer.Enabled = false;
        }

        #region  // 锁屏获取系统工作状态

        public void SystemEvents_SessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
        {

            // Logoff counts as a lock and logon counts as an unlock. Times are local and formatted
            // with the current culture.
            if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionLock || e.Reason == Microsoft.Win32.SessionSwitchReason.SessionLogoff)
            {
                //系统锁屏
                win.LastScreenLockTime = DateTime.Now.ToString();
            }
            else if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionUnlock || e.Reason == Microsoft.Win32.SessionSwitchReason.SessionLogon)
            {
                //系统解锁
                win.LastScreenUnlockTime = DateTime.Now.ToString();
            }
        }
        #endregion


        /// <summary>
        /// 定时修改资源数据
        /// </summary>
        public void SystemMonitoring(object sender, ElapsedEventArgs e)
        {
            // Timer callbacks run on pool threads, so any exception is logged here rather than
            // escaping the handler.
            try
            {
                NewMethod();
            }
            catch (Exception ex) {
                LoggerUtil.Instance.LogError("数据采集异常", ex);
            }

        }

        private void NewMethod()
        {
            // Held for the whole run, including the network calls, so a slow server delays the
            // next tick.
            lock (locker)
            {
                var strAED = ConfigurationManager.AppSettings["norrarelDataPostUrl"].ToString();
                var isReadPort = ConfigurationManager.AppSettings["norrarelDataIsReadPort"].ToString();
                string API = strAED + "/logUp/uploadBasis/getToken";       //token接口
                string API3 = strAED + "/logUp/uploadBasis/upload";     //附件上传
                // Pre-check call. The server's reply decides whether this run collects data at
                // all.
                string API4 = strAED + "/logUp/uploadWindowsStatus";     //采集预判

                var reqPre = new Resquest_Upload();
                if (!string.IsNullOrEmpty(this.win.ApplicationCode))
                {
                    reqPre.code = this.win.ApplicationCode.ToLower();
                }
                else {
                    reqPre.code = "other";                    
                }
                var strJsonPre = utils.JsonHelper.ObjectToJson(reqPre, Encoding.UTF8);
                var resultPre = utils.HttpHelper.HttpPost(API4, strJsonPre, "", "");
                var response = utils.JsonHelper.JsonToObject<Response_Upload>(resultPre, Encoding.UTF8);

                // Any missing reply or a code other than "1300" falls back to 1, a full
                // collection. A "1300" whose data is not numeric throws here, and the run is
                // aborted.
                int IsUpload = 1;            //0 ： token超时    1： 实时接口   2：上传文件
                if (response == null)
                {
                    IsUpload = 1;
                }
                else {
                    if (response.code == "1300")
                    {                        
                        IsUpload = Convert.ToInt32(response.data);
                    }
                    else
                    {
                        IsUpload = 1;
                    }
                }
                // Any other mode value skips collection and upload for this run.
                if (IsUpload == 1)
                {
                    bool iswin8Plus = OperatingSystemUtils.IsWin8OrNewer();

                    string strJson = string.Empty;
                    try
                    {
                        string name = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
  @"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductName");//可以直接获取出版商，产品ID，序列号等...

                        // The defaults below are applied after the endpoint URLs were already
                        // built, so they do not change those URLs.
                        if (string.IsNullOrEmpty(strAED))
                        {
                            strAED = "https://upload.example";
                        }
                        if (string.IsNullOrEmpty(isReadPort))
                        {
                            isReadPort = "0";
                        }
                        // Retrying stored zips and pruning old files run concurrently with this
                        // collection, outside the lock.
                        TaskExCum.Run(() =>
                        {
                            taskUploadJob();
                            taskDelHistoryFiles();
                        });
                        // Each collection group has its own try block, so one failing group does
                        // not stop the later ones.
                        win.DeviceID = DataCollector.Computer.GetDeviceId();
                        win.CpuSerialNum = Computer.GetCpuID();
                        win.MotherboardSerialNum = Computer.GetMotherBoardSerialNumber();

                        win.DeviceName = Environment.MachineName;
                        win.OperateSystem = name;
                        win.SystemVersion = Environment.OSVersion.ToString();

                        win.Ipv4 = GetLocalIpAddress("InterNetwork").FirstOrDefault();
                        win.Ipv6 = GetLocalIpAddress("InterNetworkV6").FirstOrDefault();
                        win.IpExternalNetwork = Computer.GetExternalNetworkIPAddress();

                        win.SystemInfo = Computer.GetSystemInfo();
                        win.NetworkInterfaceInfo = NetworkUtility.GetAllNetworkInterfaceInfo();
                    }
                    catch (Exception e1) {
                        LoggerUtil.Instance.LogError("e1:" + e1.Message);
                    }

                    try
                    {
                        win.MacAddress = GlobalCache.RefreshMacAddress();
                        win.AppInstalledList = new List<string>();
                        object getValue = null;
                        var getSubKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                        try
                        {
                            // Only the 64-bit or native view of the Uninstall key is read, and
                            // only entries with a DisplayName are kept.
                            foreach (var sun in getSubKey.GetSubKeyNames())
                            {

                                var outData = getSubKey.OpenSubKey(sun);
                                getValue = outData.GetValue("DisplayName");
                                if (getValue != null)
                                {
                                    win.AppInstalledList.Add(getValue.ToString());
                                }
                            }
                        }
                        catch (Exception e2)
                        {
                            LoggerUtil.Instance.LogError(e2.Message.ToString());
                        }
                        // A missing Uninstall key makes getSubKey null; the resulting exception
                        // lands in the outer catch.
                        getSubKey.Close();
                    }
                    catch (Exception e2)
                    {
                        LoggerUtil.Instance.LogError("e2:" + e2.Message);
                    }

                    try
                    {
                        var DataList = GetSysUserNames();

                        // The table mirrors the account list but is not used after this loop.
                        System.Data.DataTable dataTable = new System.Data.DataTable();
                        dataTable.Columns.Add("sName", typeof(string));
                        dataTable.Columns.Add("sComment", typeof(string));
                        dataTable.Columns.Add("sFlags", typeof(string));
                        dataTable.Columns.Add("PasswordAge", typeof(string));
                        dataTable.Columns.Add("sPriv", typeof(string));
                        win.AccountInfoList = new List<WindowsSystemUserInfoData>();

                        for (int i = 0; i < DataList.Count; i++)
                        {
                            winUser = new WindowsSystemUserInfoData();
                            dataTable.Rows.Add(dataTable.NewRow());

                            dataTable.Rows[i]["sName"] = DataList[i].sName;
                            dataTable.Rows[i]["sComment"] = DataList[i].sComment;
                            dataTable.Rows[i]["sFlags"] = DataList[i].sFlags;
                            dataTable.Rows[i]["PasswordAge"] = DataList[i].PasswordAge;
                            dataTable.Rows[i]["sPriv"] = DataList[i].sPriv;

                            winUser.UserName = DataList[i].sName; //用户名   
                            winUser.UserInfoDesc = DataList[i].sComment;//账号描述信息
                            // The ToString calls throw if a field is null, which ends the account
                            // loop and skips the screensaver fields.
                            winUser.UserPermissions = DataList[i].sFlags.ToString();//账号授权信息   
                            winUser.PasswordLevel = DataList[i].PasswordAge.ToString();
                            winUser.AccountType = DataList[i].sPriv.ToString();//账户类型                                                                
                            win.AccountInfoList.Add(winUser);
                        }

                        if (DataCollector.ScreenSaver.GetScreenSaverActive())
                        {
                            win.IsScreensave = "1";
                        }
                        else
                        {
                            win.IsScreensave = "0";
                        }
                        win.ScreenSaverTimeout = DataCollector.ScreenSaver.GetScreenSaverTimeout().ToString();
                    }
                    catch (Exception e3)
                    {
                        LoggerUtil.Instance.LogError("e3:" + e3.Message);
                    }

                    try
                    {
                        //进程等信息采集
                        win.WindowsProcessInfos = new List<WindowsProcessInfo>();

                        List<WindowsProcessInfo> ProcessInfolist = new List<WindowsProcessInfo>();

                        WindowsProcessInfo item = new WindowsProcessInfo();
                        Process[] localAll = Process.GetProcesses();
                        // USB devices and process start times are collected only on Windows 8 or
                        // newer.
                        if (iswin8Plus)
                        {
                            win.WindowsUSBDevices = Computer.GetWindowsUSBDevices();//USB设备
                        }
                        foreach (Process systemProcesss in localAll)
                        {
                            if (systemProcesss != null)
                            {
                                item = new WindowsProcessInfo();
                                item.ProcessName = systemProcesss.ProcessName + ".exe";
                                item.Pid = systemProcesss.Id.ToString();

                                // Port lookup per process only runs when the
                                // "norrarelDataIsReadPort" setting is exactly "1".
                                if (isReadPort == "1")
                                {
                                    item.WindowsSystemPorts = Computer.GetMachinePorts(systemProcesss.Id);
                                }
                                try
                                {
                                    if (iswin8Plus)
                                    {
                                        item.ProcessStartTime = systemProcesss.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    if (systemProcesss != null)
                                    {
                                        // File hashes are computed only when an executable path is
                                        // found; MD5 and SHA-256 are both read from the same file.
                                        ProcessInfo info = ProcessUtil.GetProcessInfoSafe(systemProcesss.Id);
                                        if (!string.IsNullOrEmpty(info.FileName))
                                        {
                                            item.ProcessHashValue = HashUtility.ComputeFileHash(info.FileName, HashUtility.HashType.MD5);//进程哈希值采集         
                                            item.ProcessSHA256Value = HashUtility.ComputeFileHash(info.FileName, HashUtility.HashType.SHA256);
                                            item.ProcessFileName = info.FileName;
                                            item.ModuleName = info.ProcessName;
                                        }
                                    }
                                }
                                catch (Win32Exception win32Ex) when (win32Ex.NativeErrorCode == 5)
                                {
                                }
                                catch (Exception e7)
                                {
                                    item.ProcessStartTime = "";
                                    item.ProcessHashValue = "";
                                    LoggerUtil.Instance.LogError("e7，进程采集"+ systemProcesss.ProcessName + ":" + e7.Message);
                                }

                                try
                                {
                                    item.CPUUsing = Computer.UsingProcess(systemProcesss); //进程的CPU占比   
                                }
                                catch (Exception e5)
                                {
                                    LoggerUtil.Instance.LogError("e5:" + e5.Message);
                                }
                                // Processes are still listed even when start time, hash or CPU
                                // reads fail.
                                ProcessInfolist.Add(item);
                            }
                        }
                        win.WindowsProcessInfos = ProcessInfolist;
                        win.WindoesNetstat = Computer.GetProcessPorts();

                        win.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        // The leading newline separates records in the stored log file that
                        // uploadZip writes.
                        strJson = Environment.NewLine + JsonHelper.ObjectToJson(win, Encoding.UTF8);
                    }
                    catch (Exception e4)
                    {
                        LoggerUtil.Instance.LogError("e4:" + e4.Message);
                    }

                    var reqToken = new Request_GetToken();
                    reqToken.sign = "YOUR_SIGN_KEY";
                    reqToken.appId = "YOUR_APP_ID";
                    // Token lifetime requested, in seconds.
                    reqToken.expireTime = 7200;

                    var reqResult = new RequestRoot();
                    // The live upload sends the object itself; strJson is used only for the
                    // fallback zip.
                    reqResult.body = win;

                    var strTokenJson = utils.JsonHelper.ObjectToJson(reqToken, Encoding.UTF8);
                    var resultTokenPackage = utils.HttpHelper.HttpPost(API, strTokenJson, "", "");
                    string token = "";   // token                  
                    if (!string.IsNullOrEmpty(resultTokenPackage))
                    {
                        var responseTokenPackage = JsonHelper.JsonToObject<Response_GetToken>(resultTokenPackage, Encoding.UTF8);
                        if (responseTokenPackage != null && responseTokenPackage.code == "1300")
                        {
                            if (responseTokenPackage.data != null)
                            {
                                token = responseTokenPackage.data.token;
                                var strPackageJson = utils.JsonHelper.ObjectToJson(reqResult, Encoding.UTF8);
                                var resultPackage = utils.HttpHelper.HttpPost(API3, strPackageJson, token, reqToken.appId, "application/json");

                                var response2 = utils.JsonHelper.JsonToObject<entity.Response_Upload>(resultPackage, Encoding.UTF8);
                                // A failed upload, a refused token and an empty token reply all
                                // store the same payload as a zip for later retry.
                                if (response2 == null || response2.code != "1300")
                                {
                                    uploadZip(strJson);

                                    LoggerUtil.Instance.LogError("服务器处理采集异常，暂存为压缩包");
                                }
                                else
                                {
                                    LoggerUtil.Instance.LogInfo("$$$$$采集上传数据完成$$$$$\"");
                                }
                            }
                            else
                            {
                                uploadZip(strJson);
                                LoggerUtil.Instance.LogError("token获取失败，暂存为压缩包");
                            }
                        }
                        else
                        {
                            uploadZip(strJson);
                            LoggerUtil.Instance.LogError("token获取失败，暂存为压缩包");
                        }
                    }
                    else
                    {
                        uploadZip(strJson);
                        LoggerUtil.Instance.LogError("上传采集异常，暂存为压缩包");
                    }
                }
            }
        }
        private void button2_Click_1(object sender, EventArgs e)
        {
            //锁定屏幕

            class2.doLock();
        }
        private void DemoFrm_FormClosed(object sender)
        {
            Microsoft.Win32.SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
        }
        private void DemoFrm_Load(object sender, EventArgs e)
        {
            // 绑定 Windows 会话事件处理方法
            Microsoft.Win32.SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
        }
        /// <summary>
        /// Deletes the files returned by CheckDirFile once SystemLog holds more than 10 files.
        /// </summary>
        private void taskDelHistoryFiles()
        {
            string fileSavePath = AppDomain.CurrentDomain.BaseDirectory + "SystemLog";
            DirectoryInfo folder = new DirectoryInfo(fileSavePath);

            // 检查是否达到预设数量
            if (!folder.Exists)
            {
                return;
            }
            if (FileHelper.GetFilesCount(folder) <= 10)
            {
                return;
            }

            var data = FileHelper.CheckDirFile(fileSavePath);
            foreach (var item in data)
            {
                if (System.IO.File.Exists(item.Value))
                {
                    try
                    {
                        System.IO.File.Delete(item.Value);
                    }
                    catch (Exception ex)
                    {
                        LoggerUtil.Instance.LogError("File.Delete:" + ex.Message);
                    }
                }
            }
        }

        private void taskUploadJob()
        {
            string fileSavePath = AppDomain.CurrentDomain.BaseDirectory + "SystemLog";
            var strAED = ConfigurationManager.AppSettings["norrarelDataPostUrl"].ToString();

            if (string.IsNullOrEmpty(strAED))
            {
                strAED = "https://upload.example";
            }
            string API = strAED + "/logUp/uploadBasis/getToken";       //token接口
            string API2 = strAED + "/logUp/uploadBasis/uploadFile";     //文件上传

            // Retries stored files one by one, fetching a new token for each file.
            var data = FileHelper.CheckDirFile(fileSavePath);
            if (data.Any())
            {
                foreach (var item in data)
                {
                    var reqToken = new Request_GetToken();
                    reqToken.sign = "YOUR_SIGN_KEY";
                    reqToken.appId = "YOUR_APP_ID";
                    reqToken.expireTime = 3600;

                    var strTokenJson = utils.JsonHelper.ObjectToJson(reqToken, Encoding.UTF8);
                    var resultTokenPackage = utils.HttpHelper.HttpPost(API, strTokenJson, "", "");
                    string token = "";   // token
                    if (!string.IsNullOrEmpty(resultTokenPackage))
                    {
                        var responseTokenPackage = JsonHelper.JsonToObject<Response_GetToken>(resultTokenPackage, Encoding.UTF8);
                        if (responseTokenPackage != null && responseTokenPackage.code == "1300")
                        {
                            if (responseTokenPackage.data != null)
                            {
                                token = responseTokenPackage.data.token;
                            }
                        }
                    }

                    // If no token was obtained, the upload is still tried with an empty token.
                    List<FormItemModel> param = new List<FormItemModel>();
                   param.Add(new FormItemModel()
                    {
                        Key = "file",
                        Value = "",
                       FileName = item.Key,
                        FileContent = System.IO.File.OpenRead(item.Value),
                    });
                    var resultPackage = utils.HttpHelper.PostForm(API2, param, token, "YOUR_APP_ID", null, null, null, 20 * 1000);
                    if (!string.IsNullOrEmpty(resultPackage))
                    {
                        var response2 = utils.JsonHelper.JsonToObject<entity.Response_Upload>(resultPackage, Encoding.UTF8);
                        if (response2 != null && response2.code == "1300")
                        {                            
                            // A file is deleted only after the server answers "1300"; otherwise it
                            // stays for the next run.
                            if (System.IO.File.Exists(item.Value))
                            {
                                try
                                {
                                    System.IO.File.Delete(item.Value);
                                }
                                catch (Exception ex)
                                {
                                    LoggerUtil.Instance.LogError("File.Delete:" + ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            DataCollector.ScreenSaver.GetScreenSaverActive();
        }


        /// <summary>
        /// Writes the JSON to a log file, compresses it into SystemLog named by its creation time,
        /// removes the plain file, then tries one immediate upload.
        /// </summary>
        private void uploadZip(string strJson)
        {
            string strCreateTime = "";

            string pathname = utils.FileHelper.CreateWebLog(strJson,out strCreateTime);
            string pathRoot = System.AppDomain.CurrentDomain.BaseDirectory;

            var strAED = ConfigurationManager.AppSettings["norrarelDataPostUrl"].ToString();
            if (string.IsNullOrEmpty(strAED))
            {
                strAED = "https://upload.example";
            }
            string API = strAED + "/logUp/uploadBasis/getToken";       //token接口
            string API2 = strAED + "/logUp/uploadBasis/uploadFile";     //文件上传
            // Compression must finish before the plain file is deleted, because the zip is built
            // from that file.
            byte[] photoBytes = utils.ZipHelper.CompressFile(pathname);
            if (System.IO.File.Exists(pathname))
            {
                try
                {
                    System.IO.File.Delete(pathname);
                }
                catch (Exception ex)
                {
                    LoggerUtil.Instance.LogError("File.Delete:" + ex.Message);
                }
            }

            FileHelper.WriteToFile(photoBytes, pathRoot+@"/SystemLog/"+ strCreateTime + ".zip");  //写入文件


            //上传zip
            var reqToken = new Request_GetToken();
            reqToken.sign = "YOUR_SIGN_KEY";
            reqToken.appId = "YOUR_APP_ID";
            reqToken.expireTime = 7200;
            var strTokenJson = utils.JsonHelper.ObjectToJson(reqToken, Encoding.UTF8);
            var resultTokenPackage = utils.HttpHelper.HttpPost(API, strTokenJson, "", "");
            string token = "";   // token
            if (!string.IsNullOrEmpty(resultTokenPackage))
            {
                var responseTokenPackage = JsonHelper.JsonToObject<Response_GetToken>(resultTokenPackage, Encoding.UTF8);
                if (responseTokenPackage != null && responseTokenPackage.code == "1300")
                {
                    if (responseTokenPackage.data != null)
                    {
                        token = responseTokenPackage.data.token;
                        var pathZip = pathRoot + "/SystemLog/" + strCreateTime + ".zip";

                        List<FormItemModel> param = new List<FormItemModel>();
                        param.Add(new FormItemModel()
                        {
                            Key = "file",
                            Value = "",
                            FileName = strCreateTime + ".zip",
                            FileContent = System.IO.File.OpenRead(pathZip),
                        });
                        var resultPackage = utils.HttpHelper.PostForm(API2, param, token, "YOUR_APP_ID", null, null, null, 20 * 1000);

                        var response2 = utils.JsonHelper.JsonToObject<entity.Response_Upload>(resultPackage, Encoding.UTF8);
                        // The zip is kept unless the server replies "1300", so taskUploadJob
                        // retries it later.
                        if (response2 != null && response2.code == "1300")
                        {
                            
                            if (System.IO.File.Exists(pathZip))
                            {
                                try
                                {
                                    System.IO.File.Delete(pathZip);
                                }
                                catch (Exception ex)
                                {
                                    LoggerUtil.Instance.LogError("File.Delete:" + ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
