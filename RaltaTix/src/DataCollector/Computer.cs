using System;
using System.Collections.Generic;
using System.Management;
using System.Net;
using Microsoft.Win32;
using RaltaTix.entity;

namespace RaltaTix.DataCollector {
    public static class Computer {
        /// <summary>
        /// Takes the UUID of the first product row only. If the query fails, the message is printed
        /// and the empty string is returned.
        /// </summary>
        public static string GetDeviceId() {
            string deviceId = "";
            try {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystemProduct");
                foreach (ManagementObject obj in searcher.Get()) {
                    deviceId = obj["UUID"].ToString();
                    break;
                }
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
            return deviceId;
        }
        /// <summary>
        /// Appends the trimmed PNPDeviceID of every disk drive with no separator between them. An
        /// exception ends the loop and returns whatever was appended so far.
        /// </summary>
        public static string DiskDrive() {
            string result = "";
            try {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
                foreach (ManagementObject wmi_HD in searcher.Get()) {
                    result = result + wmi_HD["PNPDeviceID"].ToString().Trim();
                }
            } catch {
            }
            return result;
        }
        /// <summary>
        /// Returns the SerialNumber of the first physical medium, or null when there is none. A
        /// failed query, or a null serial whose ToString call throws, propagates to the caller.
        /// </summary>
        public static string DiskEx() {
            ManagementClass mc = new ManagementClass("Win32_PhysicalMedia");
            ManagementObjectCollection moc = mc.GetInstances();
            String strID = null;
            foreach (ManagementObject mo in moc) {
                strID = mo.Properties["SerialNumber"].Value.ToString();
                break;
            }
            return strID;
        }
        /// <summary>
        /// Same lookup as DiskEx: the first physical medium's serial, null when none, and
        /// exceptions are not caught.
        /// </summary>
        public static string DiskID() {
            ManagementClass mc = new ManagementClass("Win32_PhysicalMedia");
            ManagementObjectCollection moc = mc.GetInstances();
            String strID = null;
            foreach (ManagementObject mo in moc) {
                strID = mo.Properties["SerialNumber"].Value.ToString();
                break;
            }
            return strID;
        }
        public static string GetComputerName() {
            try {
                return Environment.MachineName;
            } catch {
            }

            return "unknow";
        }
        /// <summary>
        /// The loop does not break, so on a multi-processor machine the last processor's
        /// ProcessorId wins. If no processor is returned, the result is the empty string.
        /// </summary>
        public static String GetCpuID() {
            try {
                String cpuInfo = "";
                ManagementClass cimobject = new ManagementClass("Win32_Processor");
                foreach (ManagementObject mo in cimobject.GetInstances()) {
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
                return cpuInfo;
            } catch { }
            return "unknow";
        }
        /// <summary>
        /// Keeps the Model of the last disk drive enumerated. The cast yields null if that drive
        /// reports no model.
        /// </summary>
        public static string GetDiskID() {
            try {
                String cpuInfo = "";
                ManagementClass cimobject = new ManagementClass("Win32_DiskDrive");
                foreach (ManagementObject mo in cimobject.GetInstances()) {
                    cpuInfo = (string)mo.Properties["Model"].Value;
                }
                return cpuInfo;
            } catch { }
            return "unknow";
        }

        /// <summary>
        /// Downloads a page from a fixed address and returns the text between the first h2 tags. An
        /// error other than WebException propagates to the caller.
        /// </summary>
        public static String GetExternalNetworkIPAddress() {
            try {
                string ipAddress;
                WebClient web = new WebClient();
                web.Credentials = CredentialCache.DefaultCredentials;
                byte[] buff = web.DownloadData("http://www.net.cn/static/customercare/yourip.asp");
                // Decodes with the system's default ANSI code page, not with the page's declared
                // charset.
                string strdata = System.Text.Encoding.Default.GetString(buff);//将读到的字节转为字符串
                int istart = strdata.IndexOf("<h2>");    //查找以获得IP
                int iend = strdata.IndexOf("</h2>");
                if (istart < 0 || iend < 0)
                    return "0.0.0.0";
                //截取字符串
                ipAddress = strdata.Substring(istart + 1, iend - 1 - istart);
                ipAddress = ipAddress.Substring(3, ipAddress.Length - 3);
                return ipAddress;
            } catch (WebException exp) {
                exp.Message.ToString();
            }
            return "0.0.0.0";
        }


        /// <summary>
        /// Same lookup as GetDiskID: the last drive's Model. Here a null Model throws, and any
        /// failure returns "nobody".
        /// </summary>
        public static String GetHardDiskID() {
            try {
                String strHardDiskID = string.Empty;
                ManagementClass managementClass = new ManagementClass("win32_DiskDrive");
                foreach (ManagementObject managementObject in managementClass.GetInstances()) {
                    strHardDiskID = managementObject.Properties["Model"].Value.ToString();
                }
                return strHardDiskID;
            } catch { }
            return "" + "nobody";
        }

        /// <summary>
        /// Returns the first address of the first IP-enabled adapter, or "" if none is enabled.
        /// Whether that address is IPv4 or IPv6 depends on the order WMI lists them.
        /// </summary>
        public static String GetIPAddress() {
            try {
                String st = "";
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    if ((bool)mo["IPEnabled"] == true) {
                        st = ((System.Array)(mo.Properties["IpAddress"].Value)).GetValue(0).ToString();
                        break;
                    }
                }
                return st;
            } catch { }
            return "unknow";
        }

        public static string GetMachineGuid() {
            string location = @"SOFTWARE\Microsoft\Cryptography";
            string name = "MachineGuid";

            // Opening the 64-bit view makes a 32-bit process read the native key rather than the
            // redirected WOW6432Node copy.
            using (RegistryKey localMachineX64View =
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)) {
                using (RegistryKey rk = localMachineX64View.OpenSubKey(location)) {
                    // A missing key or value throws instead of returning a fallback, so callers
                    // must handle both exceptions.
                    if (rk == null)
                        throw new KeyNotFoundException(
                            string.Format("Key Not Found: {0}", location));

                    object machineGuid = rk.GetValue(name);
                    if (machineGuid == null)
                        throw new IndexOutOfRangeException(
                            string.Format("Index Not Found: {0}", name));

                    return machineGuid.ToString();
                }
            }
        }
        /**
        获取电脑上指定进程监听的端口
        **/
        public static WindowsSystemPorts GetMachinePorts(int pid) {
            // Runs netstat -ano through cmd.exe and collects the local port of every TCP or UDP
            // row whose PID column equals pid. Exceptions are not caught. A port appears once per
            // matching row, so duplicates are possible.
            var windowsPorts = new WindowsSystemPorts {
                Ports = new List<int>(),
                Pid = pid
            };
            List<int> outList = new List<int>();
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            //设置要启动的应用程序
            p.StartInfo.FileName = "cmd.exe";
            //是否使用操作系统shell启动
            p.StartInfo.UseShellExecute = false;
            // 接受来自调用程序的输入信息
            p.StartInfo.RedirectStandardInput = true;
            //输出信息
            p.StartInfo.RedirectStandardOutput = true;
            // 输出错误
            p.StartInfo.RedirectStandardError = true;
            //不显示程序窗口
            p.StartInfo.CreateNoWindow = true;
            //启动程序
            p.Start();
            //    向cmd窗口发送输入信息

            p.StandardInput.WriteLine("netstat -ano");
            // Sending exit makes cmd terminate after netstat, so the read loop below reaches end
            // of stream instead of blocking.
            p.StandardInput.WriteLine("exit");
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("\\s+", System.Text.RegularExpressions.RegexOptions.Compiled);
            String line = null;
            outList.Clear();
            while ((line = p.StandardOutput.ReadLine()) != null) {
                line = line.Trim();
                //PID:进程id
                if (line.StartsWith("TCP", StringComparison.OrdinalIgnoreCase)) {
                    line = reg.Replace(line, ",");
                    string[] ports = line.Split(',');
                    if (ports[4] == pid.ToString()) {
                        var portStr = ports[1];
                        //显示端口:地址
                        var lastIndex = portStr.LastIndexOf(':');
                        //提取端口号
                        var int1 = int.Parse(portStr.Substring(lastIndex + 1));
                        windowsPorts.Ports.Add(int1);
                    }
                }
                if (line.StartsWith("UDP", StringComparison.OrdinalIgnoreCase)) {
                    line = reg.Replace(line, ",");
                    string[] ports = line.Split(',');
                    // UDP rows have no state column, so the PID sits at index 3 rather than 4.
                    if (ports[3] == pid.ToString()) {
                        var portStr = ports[1];
                        //显示UDP，端口:地址，
                        var lastIndex = portStr.LastIndexOf(':');
                        //提取端口号
                        var int1 = int.Parse(portStr.Substring(lastIndex + 1));
                        windowsPorts.Ports.Add(int1);
                    }
                }
            }
            p.Close();
            return windowsPorts;
        }

        /// <summary>
        /// Returns the first baseboard's serial, or "" when none. Exceptions, including a null
        /// SerialNumber, reach the caller.
        /// </summary>
        public static String GetMotherBoardSerialNumber() {
            ManagementClass mc = new ManagementClass("WIN32_BaseBoard");
            ManagementObjectCollection moc = mc.GetInstances();
            String strID = "";
            foreach (ManagementObject mo in moc) {
                strID = mo["SerialNumber"].ToString();
                break;
            }
            return strID;
        }
        /**
    获取WIndows系统的网络端口信息
    **/
        public static List<String> GetProcessPorts() {
            List<String> outList = new List<String>();
            try {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                //设置要启动的应用程序
                p.StartInfo.FileName = "cmd.exe";
                //是否使用操作系统shell启动
                p.StartInfo.UseShellExecute = false;
                // 接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardInput = true;
                //输出信息
                p.StartInfo.RedirectStandardOutput = true;
                // 输出错误
                p.StartInfo.RedirectStandardError = true;
                //不显示程序窗口
                p.StartInfo.CreateNoWindow = true;
                //启动程序
                p.Start();
                //    向cmd窗口发送输入信息

                p.StandardInput.WriteLine("netstat -ano");
                p.StandardInput.WriteLine("exit");
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("\\s+", System.Text.RegularExpressions.RegexOptions.Compiled);
                String line = null;
                while ((line = p.StandardOutput.ReadLine()) != null) {
                    line = line.Trim();
                    if (line.StartsWith("TCP", StringComparison.OrdinalIgnoreCase) || line.StartsWith("UDP", StringComparison.OrdinalIgnoreCase)) {
                        line = reg.Replace(line, ",");
                        outList.Add(line);
                    }
                }
                p.Close();
            } catch (Exception) {
            }
            return outList;
        }

        /// <summary>
        /// Returns every line cmd writes while running systeminfo, unparsed and in order. These
        /// include cmd's own prompt lines, not only the report. The list is empty on failure.
        /// </summary>
        public static List<String> GetSystemInfo() {
            List<String> outList = new List<String>();
            try {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                //设置要启动的应用程序
                p.StartInfo.FileName = "cmd.exe";
                //是否使用操作系统shell启动
                p.StartInfo.UseShellExecute = false;
                // 接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardInput = true;
                //输出信息
                p.StartInfo.RedirectStandardOutput = true;
                // 输出错误
                p.StartInfo.RedirectStandardError = true;
                //不显示程序窗口
                p.StartInfo.CreateNoWindow = true;
                //启动程序
                p.Start();
                //    向cmd窗口发送输入信息

                p.StandardInput.WriteLine("systeminfo");
                p.StandardInput.WriteLine("exit");
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("\\s+", System.Text.RegularExpressions.RegexOptions.Compiled);
                String line = null;
                while ((line = p.StandardOutput.ReadLine()) != null) {
                    outList.Add(line);
                }
                p.Close();
            } catch (Exception) {
            }
            return outList;
        }

        /// <summary>
        /// Keeps the SystemType of the last Win32_ComputerSystem row.
        /// </summary>
        public static String GetSystemType() {
            try {
                String st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    st = mo["SystemType"].ToString();
                }
                return st;
            } catch { }
            return "unknow";
        }

        public static String GetUserName() {
            try {
                return Environment.UserName;
            } catch { }
            return "unknow";
        }

        /// <summary>
        /// Lists every Plug and Play entity the query returns, not only USB ones. A device with a
        /// null Name or PNPClass keeps that field at its default value.
        /// </summary>
        public static List<WindowsUSBDevices> GetWindowsUSBDevices() {

            List<WindowsUSBDevices> List = new List<WindowsUSBDevices>();

            WindowsUSBDevices usb = new WindowsUSBDevices();
            var query = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");

            foreach (ManagementObject mo in query.Get()) {
                usb = new WindowsUSBDevices();
                if (mo["Name"] != null)
                    usb.DeviceName = Convert.ToString(mo["Name"]);
                if (mo["PNPClass"] != null)
                    usb.DeviceType = Convert.ToString(mo["PNPClass"]);

                List.Add(usb);
            }

            return List;

        }

        /// <summary>
        /// Returns the percentage as a string, or "" when reading TotalProcessorTime fails, for
        /// example for an exited process or one without access rights.
        /// </summary>
        public static string UsingProcess(System.Diagnostics.Process pro) {
            // CPU time is read before and after a 10 ms sleep, so the figure is the CPU time used
            // in that interval divided by 10 ms and by core count, times 100. Example:
            // 20 ms on 4 cores gives 20 / 10 / 4 * 100 = 50.
            int SamplingTime = 10;
            TimeSpan previousTotalCpuTime = TimeSpan.Zero;
            TimeSpan newTotalCpuTime;
            //这个区间使用了CPU多长时间 = https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.process.totalprocessortime?redirectedfrom=MSDN&view=netframework-4.7.2
            try {
                 previousTotalCpuTime = pro.TotalProcessorTime;
                 System.Threading.Thread.Sleep(SamplingTime);
                 newTotalCpuTime = pro.TotalProcessorTime;
            }catch(Exception) {
                return "";
            }
            // The divisor is the nominal 10 ms, not the measured time the thread actually slept.
            double TotalMilliseconds = (newTotalCpuTime - previousTotalCpuTime).TotalMilliseconds / SamplingTime / Environment.ProcessorCount * 100d;
            previousTotalCpuTime = newTotalCpuTime;
            return TotalMilliseconds+"";
        }

    }
}
