/*
 * Drives one serial port for the page. Init stores the settings and replaces SerialPortDevice with
 * a new, closed port, and Open, Close and IsOpen manage it. Write, HexWrite and Base64Write send
 * text, hex-string or Base64 bytes, while Utf8Read, HexRead and Base64Read drain the bytes already
 * buffered. Init must run first: before it, the port methods hit a null device, which IsOpen
 * reports as false and the others catch, returning false or an "error:" string. Reads never wait
 * for data and return an empty result when nothing is buffered.
 */
using System;
using System.IO.Ports;
using System.Text;
using common;

namespace LannoZo
{
    public class SerialPortCore : WebCore
    {
        /// <summary>
        /// PortName = "";
        /// BaudRate = 9600;
        /// DataBits = 8;
        /// StopBits = StopBits.None;
        /// Parity = Parity.None;
        /// </summary>
        public SerialPort SerialPortDevice;
        /// <summary>
        /// 通信端口开关标识位
        /// </summary>
        private bool IsOpenFlag;
        /// <summary>
        /// 波特率:9600/4800
        /// </summary>
        int BaudRate;
        /// <summary>
        /// 数据位
        /// </summary>
        int DataBits;
        /// <summary>
        /// 停止位:None/StopBits.One
        /// </summary>
        StopBits StopBits;
        /// <summary>
        /// 校验位:Parity.NoneParity/Parity.Odd（9600波特率用）//0表示无校验，1表示奇校验 ，2表示偶校验
        /// </summary>
        Parity Parity;
        /// <summary>
        /// Empty until Init runs.
        /// </summary>
        private string PortName = "";

        /// <summary>
        /// 串口初始化
        /// </summary>
        public bool Init(string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity)
        {
            // Init only configures a new SerialPort and does not open it. Calling it again
            // disposes the old port before replacing it.
            try
            {
                // Settings are stored before the port is built, so they change even when a setter
                // below throws.
                PortName = portName;
                BaudRate = baudRate;
                DataBits = dataBits;
                StopBits = stopBits;
                Parity = parity;
                //添加串口类
                if (SerialPortDevice != null)
                {
                    // Disposing the old port closes it if it is open and releases its OS handle
                    // before a new port takes the name.
                    SerialPortDevice.Dispose();
                }
                // Invalid values, such as an empty portName or a baudRate of 0, throw from the
                // setters below. Init then returns false, and SerialPortDevice is the new port
                // with only the settings applied before the failure.
                SerialPortDevice = new SerialPort();
                //获取扫描枪串口
                SerialPortDevice.PortName = PortName;
                //波特率:9600/4800
                SerialPortDevice.BaudRate = BaudRate;
                //数据位
                SerialPortDevice.DataBits = DataBits;
                //停止位:None/StopBits.One
                SerialPortDevice.StopBits = StopBits;
                //校验位:Parity.NoneParity/Parity.Odd（9600波特率用）
                SerialPortDevice.Parity = Parity;

                LogHelper.SerialPort("SerialPortCore_Init:" + PortName
                    + "|baudRate:" + baudRate.ToString()
                    + "|dataBits:" + dataBits.ToString()
                    + "|stopBits:" + stopBits.ToString()
                    + "|parity:" + parity.ToString());
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_Init:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 判断扫描枪是否打开
        /// </summary>
        public bool IsOpen()
        {
            try
            {
                if (SerialPortDevice == null)
                {
                    return false;
                }
                IsOpenFlag = SerialPortDevice.IsOpen;
                return IsOpenFlag;

            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_IsOpen:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 打开
        /// </summary>
        public bool Open()
        {
            //不用判断是否已经打开，关闭时设置isOpen=false （目的是前端重复打开或关闭能成功）
            try
            {
                // Opening a port that is already open throws. The error is logged, and the live
                // IsOpen check below still returns true, so repeated Open calls report success.
                SerialPortDevice.Open();
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_open:" + ex.ToString());
            }

            try
            {
                IsOpenFlag = SerialPortDevice.IsOpen;
                return IsOpenFlag;
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_open:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public bool Close()
        {
            // Any exception, including a null device before Init, gives false.
            try
            {
                SerialPortDevice.Close();
                SerialPortDevice.Dispose();

                if (SerialPortDevice.IsOpen)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_Close:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 写入
        /// </summary>
        public bool Write(string cmd)
        {
            try
            {
                // The string is encoded with the port's Encoding, which is ASCII by default, so
                // characters outside ASCII are sent as '?'.
                if (SerialPortDevice.IsOpen)//增加打开判断
                {
                    SerialPortDevice.Write(cmd);
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_Write:" + ex.ToString());
                return false;
            }

        }

        /// <summary>   
        /// 16进制字符串转十六进制内存值
        /// </summary>   
        public byte[] strToHexByte(string hexString)
        {
            try
            {
                // Spaces are removed and each pair of characters is parsed as one base-16 byte, so
                // "0A 1b FF" gives {0x0A, 0x1B, 0xFF}. With an odd count the last digit is dropped
                // by the integer division, so "ABC" gives {0xAB}. A non-hex pair throws, and the
                // method returns null.
                hexString = hexString.Replace(" ", "");
                if ((hexString.Length % 2) != 0)
                {
                    hexString += "";
                }

                byte[] returnBytes = new byte[hexString.Length / 2];
                for (int i = 0; i < returnBytes.Length; i++)
                {
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
                }
                return returnBytes;
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_strToHexByte:" + ex);
                return null;
            }

        }

        /// <summary>
        /// 写入16进制数据
        /// </summary>
        public bool HexWrite(string cmd)
        {
            try
            {
                if (SerialPortDevice.IsOpen)
                {
                    byte[] buffer = new byte[cmd.Length];
                    // A null from strToHexByte makes buffer.Length throw, so bad hex input ends in
                    // false.
                    buffer = strToHexByte(cmd);
                    SerialPortDevice.Write(buffer, 0, buffer.Length);
                    LogHelper.SerialPort("串口发送串口成功！命令为：" + cmd);
                    return true;
                }

                LogHelper.SerialPort("串口发送串口失败，串口为关闭状态！命令为：" + cmd);
                return false;
            }
            catch (Exception ex)
            {

                LogHelper.SerialPort("SerialPortCore_HexWrite:" + ex.ToString());
                return false;
            }
        }
        public string Utf8Read()
        {
            try
            {
                //一次全部读出
                Byte[] ReceivedData = new Byte[SerialPortDevice.BytesToRead];
                // Reads only the bytes buffered at this moment, so a UTF-8 character split across
                // two reads decodes as replacement characters. Callers recognize failures only by
                // the "error:" prefix.
                SerialPortDevice.Read(ReceivedData, 0, ReceivedData.Length);
                return Encoding.UTF8.GetString(ReceivedData);
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_Utf8Read:" + ex.ToString());
                return "error:" + ex.ToString();
            }

        }
        public string HexRead()
        {
            try
            {
                //一次全部读出
                Byte[] ReceivedData = new Byte[SerialPortDevice.BytesToRead];
                SerialPortDevice.Read(ReceivedData, 0, ReceivedData.Length);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < ReceivedData.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits, so {0x0A, 0xFF} gives "0aff".
                    sb.Append(ReceivedData[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_HexRead:" + ex);
                // A closed-port failure, matched by its exact localized message text, returns an
                // empty string instead of the "error:" text.
                if (ex.Message == "端口被关闭。")
                {
                    LogHelper.SerialPort("16进制读取失败，原因是：" + ex.ToString());
                    return "";
                }
                return "error:" + ex.ToString();
            }
        }
        public string Base64Read()
        {
            try
            {
                //一次全部读出
                Byte[] ReceivedData = new Byte[SerialPortDevice.BytesToRead];
                SerialPortDevice.Read(ReceivedData, 0, ReceivedData.Length);
                // An empty buffer gives an empty string.
                return Convert.ToBase64String(ReceivedData);
            }
            catch (Exception ex)
            {
                LogHelper.SerialPort("SerialPortCore_Base64Read:" + ex.ToString());
                return "error:" + ex.ToString();
            }

        }
        public bool Base64Write(string cmd)
        {
            try
            {
                byte[] buffer = new byte[cmd.Length];
                // Unlike Write and HexWrite there is no IsOpen check. A closed port or invalid
                // Base64 input throws, and the method returns false.
                buffer = Convert.FromBase64String(cmd);
                SerialPortDevice.Write(buffer, 0, buffer.Length);
                LogHelper.SerialPort("串口发送串口成功！命令为：" + cmd);
                return true;
            }
            catch (Exception ex)
            {

                LogHelper.SerialPort("SerialPortCore_Base64Write:" + ex.ToString());
                return false;
            }
        }
    }
}
