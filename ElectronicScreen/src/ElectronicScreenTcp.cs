/*
 * Drives an LED screen over TCP for two kinds of screen, selected by
 * NorrarelCommonConfig.ElectronocScreenSuppplier. With supplier 0 it keeps one connection open and
 * sends text commands, unloader pages and a car-sign page on it. With supplier 1 it opens a new
 * connection for each send, writes a 211-byte frame and closes it again. Init must run first: it
 * starts the 20-second heartbeat timer, registers the order and unloader handlers with
 * MyWebSocketClass, connects and sends default data. The static tcpClient is shared by the timer
 * callback and every send method, each of which may close and replace it, and every outcome is
 * reported through SetElectronicScreenState as 1 for success or 2 for failure.
 */
using common;
using MyWebSocket;
using PostSharp.Patterns.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;

namespace ElectronicScreen
{
    [TraceAllMethodsAspect]
    public class ElectronicScreenTcp
    {
        /// <summary>
        /// Page numbers for the two unloader pages; SendUnloaderData puts the first four names on
        /// UnloaderPageNo and the next four on UnloaderPageNo2.
        /// </summary>
        public const int UnloaderPageNo = 4;
        public const int UnloaderPageNo2 = 5;

        /// <summary>
        /// Page number used by BuildCarSign both to add the car-sign page and to delete it when the
        /// sign is empty.
        /// </summary>
        public const int CarSignPageNo = 6;

        public static List<string> OrderList = new List<string>();

        /// <summary>
        /// Frame for supplier 1. Init replaces this zeroed array with the parsed frame, and
        /// EncodeMelnonexScreen writes into it in place, so each send changes only one line block
        /// while the other blocks keep the bytes from earlier sends.
        /// </summary>
        public static byte[] sendMelnonexData = new byte[211];

        /// <summary>
        /// Single client shared by Init, the heartbeat and all send methods; it stays null until
        /// Init runs, so a supplier-0 send before that throws and its catch sets state 2.
        /// </summary>
        private static TcpClient tcpClient = null;

        /// <summary>
        /// Receives every value passed to SetElectronicScreenState, including repeats of the same
        /// value.
        /// </summary>
        public static Action<int> DisplayElectronicScreenTcp;
        static ElectronicScreenTcp()
        {
        }

        /// <summary>
        /// Created and started by Init; its Elapsed handler runs on a thread-pool thread, not on
        /// the caller's thread.
        /// </summary>
        private static System.Timers.Timer TCPHeartBeatTimer;

        /// <summary>
        /// 0 until the first result, then 1 after a successful connect or send and 2 after a
        /// failure.
        /// </summary>
        public static int ElectronicScreenTCPUDPState = 0;

        #region 根据ip 和端口链接电子屏
        /// <summary>
        /// TCP链接电子屏
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool Init(string ip, int port)
        {
            // 2 * 10 * 1000 ms is a 20-second interval; the timer starts before the connect, so
            // the heartbeat keeps retrying even when this first connect fails.
            TCPHeartBeatTimer = new System.Timers.Timer(2 * 10 * 1000);
            TCPHeartBeatTimer.Elapsed += new System.Timers.ElapsedEventHandler(CheckHeartBeatWithScreen);//到达时间的时候执行事件;      
            TCPHeartBeatTimer.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；
            TCPHeartBeatTimer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；

            // Registers the two handlers as MyWebSocketClass delegates, so code there that invokes
            // DisplayOrder or DisplayUnloader reaches SendOrderToScreen and the unloader pages in
            // this class.
            MyWebSocketClass.DisplayOrder = DisPlayOrder;
            MyWebSocketClass.DisplayUnloader = DisplayUnloader;
            // The client is created before the try, so the heartbeat has an object to test even if
            // Connect throws.
            tcpClient = new System.Net.Sockets.TcpClient();
            try
            {
                // This is the initial frame for the one-shot protocol; EncodeMelnonexScreen later
                // changes it in place, so it must stay 211 bytes long and keep the same
                // layout. It is loaded before the connect, so a first connect that fails still
                // leaves later sends a whole frame to change.
                sendMelnonexData = Utils.StrToHexByte("55 aa 00 00 01 00 00 db 00 00 bb 00 00 00 00 00 bb 00 00 00 01 01 bd 00 00 00 03 01 00 00 00 00 00 00 00 00 00 00 00 00 00 00 01 00 00 01 36 00 00 00 0e 00 00 04 00 7f 00 13 00 01 00 00 01 00 0a 0a 10 1c 00 00 00 2f 40 43 52 b2 d9 d7 f7 c5 c5 c3 fb 2f 40 43 47 20 20 20 30 2f 40 43 52 20 c3 fb 20 02 36 00 00 00 0e 00 00 18 00 7f 00 27 00 01 00 00 01 00 0a 0a 10 1c 00 00 00 2f 40 43 52 ca b5 ca b1 d0 a7 c2 ca 2f 40 43 47 20 20 20 30 2f 40 43 52 bc fe 2f 48 03 36 00 00 00 0e 00 00 2c 00 7f 00 3b 00 01 00 00 01 00 0a 0a 10 1c 00 00 00 2f 40 43 52 c6 bd be f9 d0 a7 c2 ca 2f 40 43 47 20 20 20 30 2f 40 43 52 bc fe 2f 48 00 00 0d 0a");
                // The ip and port arguments are not used; the address always comes from
                // NorrarelCommonConfig.
                tcpClient.Connect(NorrarelCommonConfig.Default.ElectronicScreenIp, NorrarelCommonConfig.Default.ElectronicScreenPort);
                // Supplier 0 keeps this connection open for later sends; any other value takes the
                // second path, which sends the frame once and closes the socket.
                if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 0)
                {
                    // Three fixed ASCII command strings sent as default content right after
                    // connecting; they differ in only one digit.
                    byte[] x = Encoding.UTF8.GetBytes("KLB0001000000570010002000   0KLE00");
                    byte[] c = Encoding.UTF8.GetBytes("KLB0001000000570010012000   0KLE00");
                    byte[] v = Encoding.UTF8.GetBytes("KLB0001000000570010022000   0KLE00");
                    if (tcpClient.Client.Connected)
                    {
                        tcpClient.Client.Send(x);
                        tcpClient.Client.Send(c);
                        tcpClient.Client.Send(v);
                        LogHelper.WriteLog("海康电子屏TCP链接成功，并成功下发默认数据", "");
                        SetElectronicScreenState(1);
                        GlobalCommonConfig.ElectronicScreenConnectStatus = true;
                    }
                    else
                    {
                        LogHelper.WriteLog("海康电子屏TCP链接失败", "");
                        SetElectronicScreenState(2);
                        GlobalCommonConfig.ElectronicScreenConnectStatus = false;
                    }

                }
                else
                {
                    // This path connects, sends the whole frame and closes at once; later sends
                    // and heartbeats each open a new connection.
                    if (tcpClient.Client.Connected)
                    {
                        tcpClient.Client.Send(sendMelnonexData);
                        LogHelper.WriteLog("大华电子屏TCP链接成功，并成功下发默认数据", "");
                        tcpClient.Client.Close();
                        LogHelper.WriteLog("TCP电子屏连接关闭成功", "");
                        SetElectronicScreenState(1);
                        GlobalCommonConfig.ElectronicScreenConnectStatus = true;
                    }
                    else
                    {
                        LogHelper.WriteLog("大华电子屏TCP链接失败", "");
                        SetElectronicScreenState(2);
                        GlobalCommonConfig.ElectronicScreenConnectStatus = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed connect ends here and sets state 2, but ElectronicScreenConnectStatus
                // is left as it was.
                LogHelper.WriteLog(string.Format("电子屏TCP链接失败,原因是:{0}", ex), "");
                SetElectronicScreenState(2);
            }
            // Returns true whatever the outcome; callers learn the result from
            // ElectronicScreenTCPUDPState or DisplayElectronicScreenTcp.
            return true;
        }

        /// <summary>
        /// 设置电子屏状态
        /// </summary>
        /// <param name="value"></param>
        public static void SetElectronicScreenState(int value)
        {
            // The field is written before the delegate runs, so a handler that reads
            // ElectronicScreenTCPUDPState already sees the new value.
            ElectronicScreenTCPUDPState = value;
            DisplayElectronicScreenTcp?.Invoke(value); // 调用委托并传递状态值
        }
        #endregion
        #region 定时检测电子屏tcp心跳


        /// <summary>
        /// TCP链接定时心跳检测
        /// </summary>
        private static void CheckHeartBeatWithScreen(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 0)//海康电子屏
                {
                    // Socket.Connected reflects only the last send or receive, so a dead link
                    // shows up when the probe below fails; the next tick then sees Connected false
                    // and rebuilds the client.
                    if (tcpClient.Client.Connected)
                    {
                        try
                        {
                            byte[] bytes = new byte[1];
                            // A single zero byte serves as the keep-alive probe on the open
                            // connection.
                            tcpClient.Client.Send(bytes);
                            SetElectronicScreenState(1);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("海康Tcp电子屏链接成功异常，启动重连," + ex, "");
                            SetElectronicScreenState(2);
                        }
                    }
                    else
                    {
                        try
                        {
                            LogHelper.WriteLog("海康TCP电子屏重连开始", "");
                            // If Close or Dispose throws here, the catch below logs it and no new
                            // client is made until the next tick.
                            tcpClient.Client.Close();
                            tcpClient.Client.Dispose();
                            tcpClient = null;
                            tcpClient = new System.Net.Sockets.TcpClient();
                            tcpClient.Connect(NorrarelCommonConfig.Default.ElectronicScreenIp, NorrarelCommonConfig.Default.ElectronicScreenPort);
                            if (tcpClient.Client.Connected)
                            {
                                LogHelper.WriteLog("海康TCP电子屏连接成功", "");
                                SetElectronicScreenState(1);
                            }
                            else
                            {
                                SetElectronicScreenState(2);
                                LogHelper.WriteLog("海康TCP电子屏链接失败，等待下次重连", "");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog(string.Format("海康TCP电子屏连接失败,失败原因是:{0}", ex), "");
                            SetElectronicScreenState(2);
                            // The pause runs on the timer thread; the next attempt still waits for
                            // the next 20-second tick.
                            Thread.Sleep(200);
                        }
                    }
                }
                else if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 1)
                {
                    #region 大华变形虫tcp协议重连               
                    // Supplier 1 has no lasting connection, so every tick is a test connect that
                    // is closed straight away; closing the old socket has its own try, so a
                    // failure there does not stop the reconnect.
                    try
                    {
                        LogHelper.WriteLog("大华TCP电子屏重连开始", "");
                        try
                        {
                            tcpClient.Client.Close();
                            tcpClient.Client.Dispose();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error("大华TCP电子屏close失败", ex);
                        }
                        tcpClient = null;
                        tcpClient = new System.Net.Sockets.TcpClient();
                        tcpClient.Connect(NorrarelCommonConfig.Default.ElectronicScreenIp, NorrarelCommonConfig.Default.ElectronicScreenPort);
                        // State 1 here only means the connect succeeded; nothing is sent before
                        // the socket is closed.
                        if (tcpClient.Client.Connected)
                        {
                            SetElectronicScreenState(1);
                            LogHelper.WriteLog("大华TCP电子屏连接成功", "");
                            tcpClient.Client.Close();
                            LogHelper.WriteLog("大华TCP电子屏连接关闭成功", "");
                        }
                        else
                        {
                            SetElectronicScreenState(2);
                            LogHelper.WriteLog("大华TCP电子屏链接失败，等待下次重连", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(string.Format("大华TCP电子屏连接失败,失败原因是:{0}", ex), "");
                        SetElectronicScreenState(2);
                        Thread.Sleep(200);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Catches what the inner blocks do not, such as a null tcpClient when Init has not
                // run, so such errors only log and set state 2.
                LogHelper.Error("Tcp电子屏异常", ex);
                SetElectronicScreenState(2);

            }
        }
        #endregion

        #region 发送单个订单数据

        /// <summary>
        /// 发送电子屏数据
        /// </summary>
        /// <param name="order"></param>
        private static void SendOrderToScreen(string order)
        {
            #region tcp
            try
            {

                // Supplier 0 writes the order string as UTF-8 on the open connection; supplier
                // values other than 0 and 1 send nothing and leave the state unchanged.
                if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 0)//海康电子屏
                {
                    if (tcpClient.Client.Connected)
                    {
                        tcpClient.Client.Send(Encoding.UTF8.GetBytes(order));
                        LogHelper.WriteLog("海康TCP电子屏发送数据成功:" + order, "");
                        SetElectronicScreenState(1);
                    }
                    else
                    {
                        SetElectronicScreenState(2);
                        LogHelper.WriteLog("海康TCP电子屏数据发送失败，等待下次重连", "");
                    }
                }
                else if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 1)//大华电子屏
                {
                    #region 大华变形虫tcp协议
                    // Supplier 1 discards the previous client, connects anew, writes the encoded
                    // frame and closes, so each order costs one connection.
                    try
                    {
                        tcpClient.Client.Close();
                        tcpClient.Client.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("大华TCP电子屏close失败1", ex);
                    }
                    tcpClient = null;

                    tcpClient = new System.Net.Sockets.TcpClient();
                    tcpClient.Connect(NorrarelCommonConfig.Default.ElectronicScreenIp, NorrarelCommonConfig.Default.ElectronicScreenPort);
                    if (tcpClient.Client.Connected)
                    {
                        SetElectronicScreenState(1);
                        // State 1 is set before encoding and sending; if EncodeMelnonexScreen or
                        // Send throws, the catch below sets state 2.
                        tcpClient.Client.Send(EncodeMelnonexScreen(order));
                        tcpClient.Client.Close();
                        LogHelper.WriteLog("大华TCP电子屏连接关闭成功", "");
                    }
                    else
                    {
                        SetElectronicScreenState(2);
                        LogHelper.WriteLog("大华TCP电子屏链接失败，等待下次重连", "");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("TCP电子屏数据发送异常:{0},原因是:{1}", order, ex), "");
                SetElectronicScreenState(2);
            }
            #endregion
        }
        #endregion

        #region 发送单个订单数据
        /// <summary>
        /// 发送单个订单数据
        /// </summary>
        /// <param name="order">
        ///发送的指令
        ///</param>
        public static void DisPlayOrder(string order)
        {
            // Public entry that Init registers with MyWebSocketClass; it only forwards to
            // SendOrderToScreen.
            SendOrderToScreen(order);
        }
        #endregion
        #region 编辑显示卸车区订单数据

        /// <summary>
        /// 编辑显示卸车区订单数据
        /// </summary>
        public static void DisplayUnloader(List<string> names)
        {
            try
            {
                // Only supplier 0 has unloader pages; for any other supplier the call does nothing
                // and the state is not changed.
                if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 0)//海康电子屏
                {
                    if (tcpClient.Client.Connected)
                    {
                        #region 通过TCP发送
                        // Sends two page commands, one for each unloader page, on the open
                        // connection.
                        SendUnloaderData(tcpClient, names);
                        LogHelper.WriteLog("海康TCP电子屏发送数据成功:" + string.Join(",", names), "");
                        #endregion
                        SetElectronicScreenState(1);
                    }
                    else
                    {
                        SetElectronicScreenState(2);
                        LogHelper.WriteLog("海康TCP电子屏数据发送失败，等待下次重连", "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("TCP电子屏数据发送异常:{0},原因是:{1}", string.Join(",", names), ex), "");
                SetElectronicScreenState(2);
            }
        }
        #endregion

        #region 发送车号到电子屏
        /// <summary>
        /// 发送车号到电子屏
        /// </summary>
        /// <param name="carSign">发送的车号</param>
        public static void DisplayCarSign(string carSign)
        {
            try
            {
                // Only supplier 0 shows the car sign; a null or empty sign deletes the page
                // instead of drawing it.
                if (NorrarelCommonConfig.Default.ElectronocScreenSuppplier == 0)//海康电子屏
                {
                    if (tcpClient.Client.Connected)
                    {
                        #region 通过TCP发送
                        tcpClient.Client.Send(BuildCarSign(carSign));
                        LogHelper.WriteLog("海康TCP电子屏发送数据成功:" + carSign, "");
                        #endregion
                        SetElectronicScreenState(1);
                    }
                    else
                    {
                        SetElectronicScreenState(2);
                        LogHelper.WriteLog("海康TCP电子屏数据发送失败，等待下次重连", "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("TCP电子屏数据发送异常:{0},原因是:{1}", carSign, ex), "");
                SetElectronicScreenState(2);
            }
        }
        #endregion

        #region 获取字符中文的ansil码
        /// <summary>
        /// 获取字符中文的ansil码
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static List<int> GetGBKValue(string key)
        {
            // Each character becomes its GBK bytes: ASCII characters give one byte and Chinese
            // characters two, so the list can be longer than the string.
            byte[] buf = Encoding.GetEncoding("GBK").GetBytes(key);
            List<int> receive = new List<int>();
            for (var i = 0; i < buf.Length; i++)
            {
                // Formatting the byte as two hex digits and parsing them back yields the byte's
                // own value from 0 to 255; for example "/@CB" gives 47, 64, 67, 66.
                var num = int.Parse(string.Format("{0:X2}", buf[i]), System.Globalization.NumberStyles.HexNumber);
                receive.Add(num);
            }
            return receive;
        }
        #endregion

        #region 大华电子屏按照shine文档编辑2协议

        /// <summary>
        /// 大华电子屏按照shine文档编辑2协议
        /// </summary>
        public static byte[] EncodeMelnonexScreen(string code)
        {
            // returnArr is the same array object as sendMelnonexData, not a copy, so restoring it
            // after a failed write puts back the array with whatever bytes were already changed.
            byte[] returnArr = sendMelnonexData;
            // The code string needs at least 29 characters: the character at index 20 picks the
            // line block, index 21 the colour, and indexes 25 to 28 the text. These calls sit
            // outside any try, so a shorter string throws to SendOrderToScreen, whose catch sets
            // state 2.
            string line = code.Substring(20, 1);
            string color = code.Substring(21, 1);
            string order = code.Substring(25, 4);
            List<int> receivea = new List<int>();
            try
            {
                string coludStr = "/@CB";
                var screenColor = new MelnonexElectronicScreenColor();
                try
                {
                    // The colour digit is taken as a value of ElectronicScreenColor, and its enum
                    // name is then used to look up a field of the same name on
                    // MelnonexElectronicScreenColor.
                    string colorName = Enum.GetName(typeof(ElectronicScreenColor), int.Parse(color));
                    // 通过反射的方式获取颜色
                    var colorFields = screenColor.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    //如果是蓝色直接重置为黄色（默认色为黄色）
                    if (colorName == "Blue")
                    {
                        coludStr = colorFields.Where(item => item.Name == "Yellow").FirstOrDefault()?.GetValue(screenColor)?.ToString();
                    }
                    else
                    {
                        // If no field has that name, or the colour value has no enum name, the
                        // lookup gives null; GetGBKValue(null) then throws, and the outer catch
                        // leaves the colour unchanged.
                        coludStr = colorFields.Where(item => item.Name == colorName).FirstOrDefault()?.GetValue(screenColor)?.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions such as a non-numeric colour character reach this fallback to
                    // screenColor.Blue.
                    coludStr = screenColor.Blue;
                    LogHelper.WriteLog("大华电子屏颜色反射出错，已经重置为蓝色，错误原因:" + ex, "");
                }
                receivea = GetGBKValue(coludStr);
            }
            catch (Exception ex)
            {
                // An empty list makes the colour loop below write nothing, so the block keeps the
                // colour bytes from the previous call.
                receivea = new List<int>();//颜色不更新
                LogHelper.WriteLog("大华电子屏颜色选择出错,此次颜色不更新，错误原因:" + ex, "");
            }


            List<int> reveiveo = new List<int>();
            try
            {
                // The four text characters become GBK bytes; characters outside ASCII give two
                // bytes each, so the list can reach eight entries.
                reveiveo = GetGBKValue(order);
                while (reveiveo.Count < 4)
                {
                    reveiveo.Insert(0, 20);
                }
            }
            catch (Exception ex)
            {
                reveiveo = new List<int>();//数据不更新
                LogHelper.WriteLog("大华电子屏数据出错,此次数据不更新，错误原因:" + ex, "");
            }
            try
            {
                
                int changdiIndex = 83; //前100电子屏变地索引
                switch (line)
                {
                    case "0":
                        changdiIndex = 83;
                        break;
                    case "1":
                        changdiIndex = 137;
                        break;
                    case "2":
                        changdiIndex = 191;
                        break;
                    default:
                        changdiIndex = 83;
                        break;
                }
                
                for (int i = 0; i < receivea.Count; i++)
                {
                    sendMelnonexData[i + changdiIndex] = Convert.ToByte(receivea[i]);
                }

                for (int j = 0; j < reveiveo.Count; j++)
                {
                    sendMelnonexData[j + changdiIndex + 4] = Convert.ToByte(reveiveo[j]);
                }
            }
            catch (Exception ex)
            {
                sendMelnonexData = returnArr;//数据不更新，替换为旧的
                LogHelper.WriteLog("大华电子屏替换数据出错,此次数据不更新,已经替换成旧数据，错误原因:" + ex, "");
            }
            // Returns the shared frame itself, so the caller sends the same array that the next
            // call will change.
            return sendMelnonexData;
        }
        #endregion

        #region 发送卸车数据
        /// <summary>
        /// 发送卸车数据
        /// </summary>
        /// <param name="client"></param>
        /// <param name="names"></param>
        private static void SendUnloaderData(TcpClient client, List<string> names)
        {
            //得到终端数量，每个终端显示最大姓名的长度来确认
            var row = 4;
            var col = 2;
            var count = row * col;
            // Empty names are dropped, the first eight are kept in input order, and then they are
            // sorted by length, so the shortest four go on UnloaderPageNo. With three names,
            // UnloaderPageNo2 gets an empty list and is deleted.
            names = names.Where(s => !string.IsNullOrEmpty(s)).Take(count).OrderBy(s => s.Length).ToList();
            var pageIndex = new int[] { UnloaderPageNo, UnloaderPageNo2 };//因为名称过长屏幕放不下，卸车员分成两页放

            for (int i = 0; i < col; i++)
            {
                // Page i gets names i*4 to i*4+3 as a new list, so the abbreviation in
                // BuildUnloader does not touch the caller's list.
                client.Client.Send(BuildUnloader(pageIndex[i], names.Skip(i * row).Take(row).ToList()));
            }
        }

        /// <summary>
        /// 构造卸车区TCP数据
        /// </summary>
        /// <param name="pageNo"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        private static byte[] BuildUnloader(int pageNo, List<string> names)
        {
            // An empty page is removed with a delete command rather than sent blank.
            if (names.Count <= 0)
            {
                return ScreenCommands.BuildDeletePageCmd(pageNo);
            }
            else
            {
                // 卸车员姓名标名超过5个后显示为张*新样式
                for (int i = 0; i < names.Count; i++)
                {
                    string name = names[i];
                    // Names of five or more characters keep their first two characters and their
                    // last one around a star, so ABCDEF becomes AB*F.
                    if (name.Length >= 5)
                    {
                        names[i] = name.Substring(0, 2) + "*" + name.Substring(name.Length - 1);
                    }
                }

                // The layout treats 128 as the width and 64 as the height, with three 12-high
                // blocks: lineHeight = (64 - 8 - 36) / 2 + 12 = 22.
                int hMargin = 2, vMargin = 4,
                 blockCount = 3,
                 lineHeight = (64 - 2 * vMargin - blockCount * 12) / (blockCount - 1) + 12;

                int x = hMargin,
                    y = vMargin;
                var color = (byte)ElectronicScreenColor.WhiteText;
                var rows = new List<Row>
                {
                    // 标
                    Row.NewRow().AddColumn(
                        "卸车员",
                        (byte)ElectronicScreenColor.IndigoText,
                        x, y,
                        TextAlign.Center,
                        128 - x * 2),
                };
                // The title sits at y = 4 with width 124, and the names start at y = 4 + 22 - 4 =
                // 22.
                y += lineHeight - 4;

                var colWidth = 60;
                Row row = null;
                for (int i = 0; i < names.Count; i++)
                {
                    // Names fill two columns: even indexes start a new row at x = 2, and odd
                    // indexes go at x = 66 and then move y down one line, so four names give rows
                    // at y = 22 and y = 44.
                    var createLine = i % 2 == 0;
                    if (createLine)
                    {
                        row = Row.NewRow();
                        rows.Add(row);
                        x = hMargin;
                    }
                    else
                    {
                        x = 128 / 2 + hMargin;
                    }
                    row.AddColumn(names[i], color, x, y, TextAlign.Center, colWidth, true);
                    if (!createLine)
                    {
                        y += lineHeight;
                    }
                }
                return ScreenCommands.BuildAddPageCmd(pageNo, ScreenCommands.BuildRows(rows), 7);//7秒轮询时间
            }
        }
        #endregion

        #region 构建车牌号 TCP数据

        /// <summary>
        /// 构建车牌号 TCP数据
        /// </summary>
        /// <param name="carSign"></param>
        /// <returns></returns>
        private static byte[] BuildCarSign(string carSign)
        {
            // A null or empty sign deletes page CarSignPageNo instead of drawing it.
            if (string.IsNullOrEmpty(carSign))
            {
                return ScreenCommands.BuildDeletePageCmd(CarSignPageNo);
            }
            else
            {
                // Both pieces are drawn from x = 0 at y = 32, centred across a width of 128, with
                // the label and the sign in separate colours.
                int left = 0,
                    y = 32;
                var values = new List<TextObject>
                {
                    new TextObject
                    {
                        Text = "车签：",
                        Color = (byte)ElectronicScreenColor.IndigoText
                    },
                    new TextObject
                    {
                        Text = carSign,
                        Color = (byte)ElectronicScreenColor.RedText
                    }
                };
                return ScreenCommands.BuildAddPageCmd(CarSignPageNo,
                    ScreenCommands.BuildTextObjects(values, left, y, TextAlign.Center, 128), 7);
            }
        }
        #endregion
    }
}
