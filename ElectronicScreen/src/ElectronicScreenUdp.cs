/*
 * Drives a display over UDP or TCP, picking the transport from the config's communication mode.
 * Init reads the screen address from config, runs a first ping in the background and routes
 * websocket orders into DisPlayOrder. In UDP mode, orders are kept in OrderList (newest first, at
 * most three), a 15-second timer resends them all and a 30-second timer pings the screen. In TCP
 * mode, each order is written straight to the socket, with up to three reconnect attempts. Link
 * status goes through SetElectronicScreenState into ElectronicScreenTCPUDPState and the
 * DisplayElectronicScreenUdp callback.
 */
using common;
using MyWebSocket;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace ElectronicScreen
{
    public class ElectronicScreenUdp
    {
        /// <summary>
        /// Created only in UDP mode; each tick calls SendOrderToScreen, so queued orders reach the
        /// screen up to 15 seconds after they arrive.
        /// </summary>
        private static System.Timers.Timer UdpTimer;
        private static System.Timers.Timer UdpHeartBeatTimer;
        /// <summary>
        /// Written by DisPlayOrder and read by the timer thread in SendOrderToScreen, which copies
        /// it before sending.
        /// </summary>
        public static List<string> OrderList = new List<string>();

        /// <summary>
        /// UDP模式下的Socket
        /// </summary>
        public static UdpClient SendClient;
        /// <summary>
        /// TCP模式下的TCP Socket
        /// </summary>
        private static TcpClient tcpClient;
        /// <summary>
        /// 电子屏Ip
        /// </summary>
        public static IPEndPoint ScreenEndPoint = null;
        /// <summary>
        /// 上一次链接的ip地址
        /// </summary>
        public static string ScreenIPAddress = "";
        /// <summary>
        /// 上一次链接的端口号
        /// </summary>
        public static int ScreenPort = 0;
        /// <summary>
        /// 委托，电子屏改变时执行
        /// </summary>
        public static Action<int> DisplayElectronicScreenUdp;

        /// <summary>
        /// Stays 0 until first set; the code sets 1 when a ping or send succeeds, 2 when a ping or
        /// reconnect fails, and 3 when a TCP connect or send throws.
        /// </summary>
        public static int ElectronicScreenTCPUDPState = 0;

        /// <summary>
        /// ping
        /// </summary>
        public static Ping ping = new Ping();
        /// <summary>
        /// ping回应
        /// </summary>
        public static PingReply reply;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool Init(string ip, int port)
        {
            common.NorrarelCommonConfig ytocfg = common.NorrarelCommonConfig.Default;
            int ElectronicScreenCommunicationMode = ytocfg.ElectronocScreenCommunicationMode;
            int ElectronicScreenSuppplier = ytocfg.ElectronocScreenSuppplier;
            // The ip and port arguments are overwritten here, so the values passed by the caller
            // are never used.
            ip = ytocfg.ElectronicScreenIp;
            port = ytocfg.ElectronicScreenPort;
            ScreenIPAddress = ip;
            ScreenPort = port;
            // IPAddress.Parse throws on an unparsable string, and nothing in Init catches it, so
            // the exception reaches the caller.
            IPAddress st = IPAddress.Parse(ip);
            ScreenEndPoint = new IPEndPoint(st, port);
            // Runs on the thread pool so Init does not wait for the ping; null sender and args are
            // passed because the handler ignores them.
            System.Threading.Tasks.Task.Run(() =>
            {
                ElectronicScreenUdp.CheckHeartBeatWithScreen(null, null);
            });

            MyWebSocket.MyWebSocketClass.DisplayOrder = ElectronicScreenUdp.DisPlayOrder;
            // Mode 0 selects UDP; any other value takes the TCP branch.
            if (ElectronicScreenCommunicationMode == 0)//UDP模式下的电子屏
            {
                //UDP使用这种方式绑定可以防止端口因防火墙阻隔无法连接电子屏
                SendClient = new UdpClient(0);
                //实例化计时器，15秒间隔，用于定时发送队列中的电子屏数据
                UdpTimer = new System.Timers.Timer(15000);

                UdpTimer.Elapsed += new ElapsedEventHandler(SendOrderToScreen);
                UdpTimer.AutoReset = true;
                UdpTimer.Enabled = true;

                //实例化计时器，30秒间隔，用于心跳
                UdpHeartBeatTimer = new System.Timers.Timer(30000);
                UdpHeartBeatTimer.Elapsed += new ElapsedEventHandler(CheckHeartBeatWithScreen);
                UdpHeartBeatTimer.AutoReset = true;
                UdpHeartBeatTimer.Enabled = true;
                common.LogHelper.WriteLog("UDP定时发送电子屏数据的定时器已打开", "");
                // These seed areas 00, 01 and 02 with colour digit 2 and count 0, matching what
                // SendEfficiency builds: prefix + "00" + "2" + "000" + ToWords(0)="   0" +
                // "KLE00". They are added after the timer starts, but the first tick is 15 seconds
                // away.
                OrderList.Add("KLB0001000000570010002000   0KLE00");
                OrderList.Add("KLB0001000000570010012000   0KLE00");
                OrderList.Add("KLB0001000000570010022000   0KLE00");
            }
            else//TCP模式下的电子屏
            {
                tcpClient = new TcpClient();
                try
                {
                    // Connect blocks until it connects or throws; a throw lands in the catch below
                    // and sets state 3.
                    tcpClient.Connect(st, port);
                    if (tcpClient.Connected)
                    {
                        // The same three default orders as the UDP queue, sent once right away
                        // because TCP mode has no resend timer.
                        byte[] data = System.Text.Encoding.UTF8.GetBytes("KLB0001000000570010002000   0KLE00");
                        byte[] data1 = System.Text.Encoding.UTF8.GetBytes("KLB0001000000570010012000   0KLE00");
                        byte[] data2 = System.Text.Encoding.UTF8.GetBytes("KLB0001000000570010022000   0KLE00");
                        tcpClient.Client.Send(data);
                        tcpClient.Client.Send(data1);
                        tcpClient.Client.Send(data2);
                        common.LogHelper.WriteLog("电子屏TCP链接成功，并成功下发默认数据", "");
                        SetElectronicScreenState(1);
                    }
                    else
                    {
                        common.LogHelper.WriteLog("电子屏TCP链接失败", "");
                        SetElectronicScreenState(2);
                    }
                }
                catch (Exception e)
                {
                    common.LogHelper.WriteLog(string.Format("电子屏TCP链接失败,原因是:{0}", e), "");
                    SetElectronicScreenState(3);
                }
            }
            // Returns true whatever the outcome; callers must read ElectronicScreenTCPUDPState to
            // know whether the link works.
            return true;
        }
        /// <summary>
        /// 设置电子屏状态
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static void SetElectronicScreenState(int value)
        {
            // The field is stored before the callback runs, so a handler that reads
            // ElectronicScreenTCPUDPState sees the new value; the call may come from a timer or
            // thread-pool thread.
            ElectronicScreenTCPUDPState = value;
            DisplayElectronicScreenUdp?.Invoke(value);
        }

        /// <summary>
        /// ping，用于定时检查电子屏是否连通
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CheckHeartBeatWithScreen(object sender, ElapsedEventArgs e)
        {
            // Used as both the initial check and the 30-second timer handler, so it must not
            // depend on sender or e.
            try
            {
                //ping的超时时间是200毫秒
                reply = ping.Send(ScreenIPAddress, 200);
                if (reply != null)
                {

                    if (reply.Status == IPStatus.Success)
                    {
                        common.LogHelper.WriteLog("UDP电子屏ping链接成功", "");
                        SetElectronicScreenState(1);
                    }
                    else
                    {
                        common.LogHelper.WriteLog("UDP电子屏ping链接状态: {0}" + reply.Status + "时间: ", reply.RoundtripTime + "地址 " + reply.Address + "响应 " + reply.ToString());
                        SetElectronicScreenState(2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the ping is reported as state 2, the same as a failed reply,
                // not 3.
                common.LogHelper.Error("udp电子屏ping异常", ex);
                SetElectronicScreenState(2);
            }
        }

        /// <summary>
        /// 发送数量
        /// </summary>
        /// <returns></returns>
        public bool SendEfficiency(int count, int area)
        {
            // Builds prefix + two-digit area + colour digit + "000" + four-character count +
            // "KLE00". Area 0 always gets colour 2; other areas get 2 above 1500 and 4 otherwise,
            // e.g. area 3, count 25 gives "...03" "4" "000" "  25" "KLE00". Returns false with no
            // UDP client (TCP mode or before Init) or on any exception.
            try
            {
                if (SendClient != null && ScreenEndPoint != null)
                {

                    string sendMessage = "KLB0001000000570010";
                    sendMessage += area.ToString("00");
                    if (area == 0)
                    {
                        sendMessage += "2";
                    }
                    else
                    {
                        if (count > 1500)
                        {
                            sendMessage += "2";
                        }
                        else
                        {
                            sendMessage += "4";
                        }
                    }

                    sendMessage += "000";
                    sendMessage += ToWords(count);

                    sendMessage += "KLE00";

                    byte[] data = System.Text.Encoding.UTF8.GetBytes(sendMessage);
                    SendClient.Send(data, data.Length, ScreenEndPoint);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 发送数量
        /// </summary>
        /// <returns></returns>
        public bool SendEfficiency(int areano, ElectronicScreenColor color, int count)
        {
            try
            {
                if (SendClient != null && ScreenEndPoint != null)
                {

                    string sendMessage = "KLB0001000000570010";
                    sendMessage += areano.ToString("00");
                    // The enum's numeric value is written as it is, so a value of 10 or more adds
                    // extra characters and shifts every later field.
                    sendMessage += ((int)color).ToString("0");
                    sendMessage += "000";
                    sendMessage += ToWords(count);

                    sendMessage += "KLE";
                    sendMessage += "00";

                    byte[] data = System.Text.Encoding.UTF8.GetBytes(sendMessage);
                    SendClient.Send(data, data.Length, ScreenEndPoint);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Static overload used by the timer. If Init has not created the UDP client, the send
        /// throws, and the catch logs it and returns false.
        /// </summary>
        public static bool SendEfficiency(string sendMessage)
        {
            try
            {
                //执行代码
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sendMessage);
                SendClient.Send(data, data.Length, ScreenEndPoint);

                common.LogHelper.WriteLog(string.Format("UDP电子屏发送数据ip:{0}，端口:{1},数据:{2}", ScreenEndPoint?.Address, ScreenEndPoint?.Port, sendMessage), "");

                return true;
            }
            catch (Exception ex)
            {
                common.LogHelper.Error("SendEfficiency error", ex);
                return false;
            }
        }

        /// <summary>
        /// 发出翻页指令
        /// </summary>
        /// <param name="pageNo"></param>
        public void SendPageNo(int pageNo)
        {
            try
            {
                // The page number is appended without padding, so page 3 gives
                // "KLB00010000005900013KLEA0" and page 12 adds a character.
                string sendMessage = "KLB0001000000590001";
                sendMessage += pageNo.ToString();//翻页号
                sendMessage += "KLEA0";//检验位

                byte[] data = System.Text.Encoding.UTF8.GetBytes(sendMessage);
                SendClient.Send(data, data.Length, ScreenEndPoint);
            }
            catch (Exception ex)
            {
                common.LogHelper.Error("SendPageNo error", ex);
            }
        }

        /// <summary>
        /// 发送校时指令
        /// </summary>
        public void CheckTime()
        {
            try
            {
                // The time text is "D", the date, the day-of-week number (0 for Sunday to 6 for
                // Saturday), ",T", the time, and ",". Its length goes before it as a decimal
                // count: 24 for a four-digit year with single-character separators.
                string sendMessage = "KLB00010000005000";

                string times = "";
                DateTime iDateTime = DateTime.Now;//当前时间
                times = iDateTime.ToString(string.Format("Dyyyy-MM-dd-{0},THH:mm:ss,", (int)iDateTime.DayOfWeek));//当前时间

                sendMessage = sendMessage + times.Length + times + "KLEA0";

                byte[] data = System.Text.Encoding.UTF8.GetBytes(sendMessage);
                SendClient.Send(data, data.Length, ScreenEndPoint);
            }
            catch (Exception ex)
            {
                common.LogHelper.Error("CheckTime error", ex);
            }
        }

        /// <summary>
        /// 将电子屏信息封装为字符串
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string ToWords(int count)
        {
            // Right-aligns count into four characters and turns leading zeros into spaces. Each
            // test uses the whole count, so inner zeros stay: 25 gives "  25", 1005 gives "1005"
            // and 0 gives "   0". Values of 10000 or more give longer text, e.g. 12345 gives
            // "12345".
            string words = "";
            if (count / 1000 == 0)
            {
                words += " ";
            }
            else
            {
                words += (count / 1000);
            }


            if (count / 100 == 0)
            {
                words += " ";
            }
            else
            {
                words += (count % 1000 / 100);
            }

            if (count / 10 == 0)
            {
                words += " ";
            }
            else
            {
                words += (count % 100 / 10);
            }
            words += (count % 10);

            return words;
        }

        /// <summary>
        /// UDP方式时将数据存在list队列里，TCP方式时直接发送
        /// </summary>
        /// <param name="order"></param>
        public static void DisPlayOrder(string order)
        {
            try
            {
                // The mode is read from config on every call, not taken from Init, so a config
                // change switches paths at once.
                if (common.NorrarelCommonConfig.Default.ElectronocScreenCommunicationMode == 0)//UDP
                {
                    // Newest order goes first, and the fifth slot is trimmed: [a,b,c] plus d
                    // becomes [d,a,b]. Nothing is sent here; the order waits for the next
                    // 15-second tick.
                    OrderList.Insert(0, order);
                    if (OrderList.Count > 3)
                    {
                        OrderList.RemoveAt(3);
                    }
                }
                else//TCP
                {
                    // Connected reflects the last socket operation, so a dropped link may first
                    // show up as a throw from Send, which the outer catch turns into state 3.
                    if (tcpClient.Connected)
                    {
                        tcpClient.Client.Send(System.Text.Encoding.UTF8.GetBytes(order));
                        common.LogHelper.WriteLog("TCP电子屏发送数据成功:" + order, "");
                        SetElectronicScreenState(1);
                    }
                    else//TCP链接再断开时重连3次
                    {
                        // Each attempt replaces the client and connects by the config host and
                        // port. The first success sends the order and returns; a failed attempt
                        // sleeps 200 ms before the next one.
                        int i = 0;
                        while (i < 3)
                        {
                            try
                            {
                                tcpClient.Close();
                                tcpClient = null;
                                tcpClient = new TcpClient();
                                tcpClient.Connect(common.NorrarelCommonConfig.Default.ElectronicScreenIp, common.NorrarelCommonConfig.Default.ElectronicScreenPort);
                                if (tcpClient.Connected)
                                {
                                    tcpClient.Client.Send(System.Text.Encoding.UTF8.GetBytes(order));
                                    common.LogHelper.WriteLog(string.Format("TCP电子屏第{0}重连成功,发送数据成功:{1}", i, order), "");
                                    return;
                                }
                            }
                            catch (Exception e)
                            {
                                common.LogHelper.WriteLog(string.Format("TCP电子屏第{0}重连失败,失败原因是:{1}", i, e), "");
                                Thread.Sleep(200);
                            }
                            i++;
                        }

                        // Reached only after all three attempts fail without returning.
                        SetElectronicScreenState(2);

                    }
                }
            }
            catch (Exception e)
            {
                common.LogHelper.WriteLog("电子屏发送失败" + e.ToString(), "");
                SetElectronicScreenState(3);
            }

        }

        /// <summary>
        /// 定时从队列中拿出数据进行发送
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public static void SendOrderToScreen(object source, ElapsedEventArgs e)
        {
            try
            {
                // The copy lets DisPlayOrder change OrderList while the sends run; changing a List
                // during its own foreach would throw.
                List<string> orderList = new List<string>();

                foreach (string word in OrderList)
                {
                    orderList.Add(word);
                }

                if (orderList != null && orderList.Count > 0)
                {
                    // Sends newest first; a failed send is logged inside SendEfficiency and does
                    // not stop the rest.
                    foreach (string order in orderList)
                    {
                        SendEfficiency(order);
                    }
                }

            }
            catch (Exception ex)
            {
                common.LogHelper.Error("SendOrderToScreen error", ex);
            }
        }
    }

}
