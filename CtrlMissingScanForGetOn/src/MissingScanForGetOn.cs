/*
 * Drives a belt start/stop controller over one shared serial port. Init configures and opens the
 * port, starts a background thread that polls for incoming bytes, and loads a mode command from an
 * ini file. Each poll turns the received bytes into a hex string and hands it to AnalysisData.
 * AnalysisData reports start or stop success through the ReslutForCtrlGetOn callback and answers
 * on the same port through NoticePlcMsg. Outgoing commands are space-separated hex text that
 * strToHexByte converts to bytes. Init(comPort, baudRate) must succeed first; until then
 * NoticePlcMsg only logs.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using common;

namespace CtrlMissingScanForGetOn
{
    public class MissingScanForGetOn
    {
        #region 【属性、变量】

        /// <summary>
        /// 串口对象
        /// </summary>
        private static System.IO.Ports.SerialPort spComForGetOn;

        /// <summary>
        /// Set true only once the port opens, after which the monitor loop runs and NoticePlcMsg
        /// writes; nothing in this class sets it back to false.
        /// </summary>
        private static bool bIsRollInit = false;

        /// <summary>
        /// Receives true when a start-success reply is parsed and false on a stop-success reply;
        /// when invoked from the monitor loop it runs on that background thread, not the UI thread.
        /// </summary>
        public static Action<bool> ReslutForCtrlGetOn;

        /// <summary>
        /// Command sent after a start-success reply; stays empty until the parameterless Init maps
        /// an ini mode of 1, 2 or 3 to it.
        /// </summary>
        public static string modeCmd = string.Empty;
        /// <summary>
        /// 初始化串口
        /// </summary>
        /// <param name="comPort">串口</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="DateBits">数据位</param>
        public static void Init(string comPort, string baudRate, string DateBits = "8")
        {
            try
            {
                // Missing settings only log and leave the port closed, so bIsRollInit stays false.
                if (string.IsNullOrEmpty(comPort) || string.IsNullOrEmpty(baudRate))
                {
                    LogHelper.WriteLog("上车控制皮带启停串口跟波特率为空");
                    return;
                }
                if (spComForGetOn == null)
                {
                    spComForGetOn = new System.IO.Ports.SerialPort();
                }

                // A second call on an already open port returns here, so it neither starts another
                // monitor thread nor reloads the mode.
                if (spComForGetOn.IsOpen)
                {
                    return;
                }
                spComForGetOn.PortName = comPort; //串口号

                string strBaudRate = baudRate; //波特率
                string strDateBits = DateBits; //数据位

                // Non-numeric text throws here and is caught below, leaving the port unopened.
                int iBaudRate = Convert.ToInt32(strBaudRate);
                int iDateBits = Convert.ToInt32(strDateBits);

                spComForGetOn.BaudRate = iBaudRate;  //波特率
                spComForGetOn.DataBits = iDateBits;  //数据位
                spComForGetOn.StopBits = System.IO.Ports.StopBits.One;   //停止位
                spComForGetOn.Parity = System.IO.Ports.Parity.None;  //校验位
                spComForGetOn.Open();  //打开串口


                if (spComForGetOn.IsOpen)
                {
                    LogHelper.WeighWriteLog("【上车控制皮带启停】初始化串口成功！");

                    bIsRollInit = true;
                    Thread t = new Thread(StartMonitorSerialPort); //起一个线程 接收串口主动发送的数据
                    t.IsBackground = true;
                    t.Start();
                    // An unparsable ini mode throws out of the parameterless Init and is caught by
                    // this method's handler after the port is already open.
                    MissingScanForGetOn.Init();

                }
                else
                {
                    LogHelper.WeighWriteLog("【上车控制皮带启停】初始化串口失败！");
                }

            }
            catch (Exception ex)
            {
                LogHelper.WeighWriteLog("【上车控制皮带启停】初始化串口异常" + ex.ToString());
            }
        }


        /// <summary>
        /// 监控串口是否有数据
        /// </summary>
        private static void StartMonitorSerialPort()
        {
            // The handler sits outside the loop, so any exception ends monitoring for good while
            // bIsRollInit stays true.
            try
            {
                // Polls every 50 ms whether or not data arrived; each pass reads only what is
                // buffered at that moment, so a reply matches in AnalysisData only if one read
                // returns it whole and alone.
                while (bIsRollInit)
                {
                    byte[] buff = new byte[spComForGetOn.BytesToRead];   //用来存储读取的数据
                    spComForGetOn.Read(buff, 0, buff.Length);  //读取全部的数据
                    StringBuilder sb = new StringBuilder();

                    for (int n = 0; n < buff.Length; n++)
                    {
                        // Each byte becomes two lowercase hex digits with no separator, e.g. bytes
                        // 0x88 0x01 give "8801", the form AnalysisData compares against.
                        sb.Append(buff[n].ToString("x2"));
                    }
                    string data = sb.ToString(); //读取 到的数据
                    if (!string.IsNullOrEmpty(data))
                    {
                        LogHelper.WeighWriteLog("【上车控制皮带启停】收到的数据为: " + data);
                        AnalysisData(data);
                        Thread.Sleep(50);
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("【上车控制皮带启停】解析数据错误，函数名【StartMonitorSerialPort】，异常详情: ", ex);
            }
        }

        public static void Init()
        {
            Ini ini = new Ini(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Config", "MissMode.ini"));
            string ss = ini.GetValue("type", "Mode");
            // An empty value leaves modeCmd as it was; int.Parse throws on non-numeric text, and
            // values other than 1 to 3 change nothing.
            if (string.IsNullOrEmpty(ss))
                return;
            int i = int.Parse(ss);
            switch (i)
            {
                case 1:
                    // The three commands differ only in their third byte, which equals the mode
                    // number.
                    modeCmd = "88 81 01 00 16";
                    break;
                case 2:
                    modeCmd = "88 81 02 00 16";
                    break;
                case 3:
                    modeCmd = "88 81 03 00 16";
                    break;
            }
        }
        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="data"></param>
        public static void AnalysisData(string data)
        {
            try
            {
                string strReceData = data.Trim();//去掉前后的空格
                #region 判断结果，执行对应的方法
                // Any other reply, including partial or concatenated frames, is ignored.
                if (strReceData == "8801000016")//启动成功
                {
                    if (ReslutForCtrlGetOn != null)
                    {
                        ReslutForCtrlGetOn(true);
                    }
                    // If modeCmd is still empty this writes zero bytes and still logs success.
                    NoticePlcMsg(modeCmd);
                }
                else if (strReceData == "8803000016")//停止成功
                {
                    if (ReslutForCtrlGetOn != null)
                    {
                        ReslutForCtrlGetOn(false);
                    }
                    NoticePlcMsg("88 83 00 00 16");
                }

                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.WeighWriteLog("【上车控制皮带启停】解析数据异常，函数名【AnalysisData】，异常详情: " + ex.ToString());
            }

        }

        /// <summary>
        /// 字符串转16进制字节数组
        /// </summary>
        /// <param name="hexString">16进制字符串</param>
        /// <returns>字节数据</returns>
        public static byte[] strToHexByte(string hexString)
        {
            try
            {
                // Example: "88 81 01 00 16" becomes "8881010016" and then the five bytes 0x88,
                // 0x81, 0x01, 0x00, 0x16.
                hexString = hexString.Replace(" ", "");
                if ((hexString.Length % 2) != 0)
                    hexString += "";
                // Integer division drops a trailing odd digit.
                byte[] returnBytes = new byte[hexString.Length / 2];
                for (int i = 0; i < returnBytes.Length; i++)
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
                return returnBytes;
            }
            catch (Exception ex)
            {
                // Non-hex text lands here; the null return makes NoticePlcMsg throw on buff.Length
                // and log its own send failure.
                LogHelper.WeighWriteLog("【上车控制皮带启停】字符串转十六进制异常，函数名【strToHexByte】，异常详情: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 向Plc发送数据
        /// </summary>
        public static void NoticePlcMsg(string cmd)
        {
            try
            {
                // Writes only after a successful Init; otherwise it just logs.
                if (bIsRollInit)
                {
                    byte[] buff = new byte[cmd.Length];
                    buff = strToHexByte(cmd);

                    spComForGetOn.Write(buff, 0, buff.Length); //向串口写数据
                    LogHelper.WeighWriteLog("【上车控制皮带启停】发送串口成功！命令为：" + cmd);

                }
                else
                {
                    LogHelper.WeighWriteLog("【上车控制皮带启停】当前串口初始化失败！");

                }
            }
            catch (Exception)
            {
                // Any failure, including a null from strToHexByte or a closed port, is logged
                // without the exception details.
                LogHelper.WeighWriteLog("【上车控制皮带启停】发送数据失败！");
            }
        }
        #endregion

    }
}
