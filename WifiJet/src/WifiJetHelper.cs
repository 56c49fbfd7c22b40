/*
 * Drives the printer over a serial port held in static state. Init opens the port once and
 * immediately sends a first text. SendText then sends each text as a reset frame, a fixed start
 * frame and a text frame built by CmdHelper. The static counter i and the openPrint flag make the
 * first send differ: the print-open command goes out only once, and the first text sequence is
 * sent twice with 100 ms pauses. SendDataLog is raised with each frame before it is written.
 */
using System;
using System.IO.Ports;
using System.Text;

namespace WifiJet
{
    /// <summary>
    /// DTM-601串口喷码机
    /// </summary>
    public static class WifiJetHelper
    {
        static Encoding Ascii = Encoding.ASCII;


        /// <summary>
        /// Counts the SendText calls that found the port open. The value 1 marks the first send,
        /// which gets the doubled sequence and the pauses.
        /// </summary>
        static int i = 0;

        public static Action<byte[]> SendDataLog;

        public static Action<byte[]> ReceiveDataLog;

        /// <summary>
        /// 打印得开启状态
        /// </summary>
        static bool openPrint = false;
        static SerialPort _serialPort;


        /// <summary>
        /// 初始化串口
        /// </summary>
        /// <param name="comName">串口名称：COM1</param>
        /// <param name="baudRate">波特率：1200</param>
        /// <param name="parity">检验位：None = 0,Odd = 1,Even = 2,Mark = 3,Space = 4</param>
        /// <param name="dataBits">数据位：5,6,7,8</param>
        /// <param name="stopBits">停止位：None = 0,One = 1,Two = 2,OnePointFive = 3</param>
        public static void Init(string comName, int baudRate, int parity, int dataBits, int stopBits)
        {
            // A second Init while the port is open keeps the existing port and skips the initial
            // send.
            if (_serialPort?.IsOpen ?? false)
            {
                return;
            }
            _serialPort = new SerialPort(comName, baudRate, (Parity)parity, dataBits, (StopBits)stopBits);

            // The port must be open before the first SendText, which otherwise only logs and
            // returns. That following call becomes the first send, so i reaches 1 inside Init.
            _serialPort.Open();
            //第一条数据需
            SendText(5, "123456789125362");
        }

        /// <summary>
        /// 发送分拣码消息
        /// </summary>
        /// <param name="textNo"></param>
        /// <param name="msg"></param>
        public static void SendText(byte textNo, string msg)
        {
            void SendMsg()
            {
                var resetCmd = CmdHelper.BuildCmd("R");
                SendDataLog?.Invoke(resetCmd);
                SendBytes(resetCmd);
                if (i == 1)
                {
                    System.Threading.Thread.Sleep(100);
                }
                // Built literally from the same five head bytes that BuildCmd uses, not through
                // BuildCmd.
                var startCmd = new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50, 0x65, 0x00, 0x0D };
                SendDataLog?.Invoke(startCmd);
                SendBytes(startCmd);
                var o = CmdHelper.BuildTextMsg(textNo, msg);
                SendDataLog?.Invoke(o);
                SendBytes(o);
                if (i == 1)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }

            // When the port is not open, the text is only logged and i is not incremented.
            if (_serialPort?.IsOpen != true)
            {
                common.LogHelper.PrintWriteLog("喷码机串口打开失败: 预发送数据: " + msg);
                return;
            }
            common.LogHelper.PrintWriteLog("发送数据开始: " + msg);
            i++;
            //发送开启喷印指令
            if (openPrint == false)
            {
                var openCmd = CmdHelper.BuildOpenCmd();
                // The flag is set before the write, so the open command is attempted only once per
                // process, however many sends follow.
                openPrint = true;
                SendDataLog?.Invoke(openCmd);
                SendBytes(openCmd);
                System.Threading.Thread.Sleep(100);
            }
            //第一次需要发送两次
            if (i == 1)
            {
                SendMsg();
                SendMsg();
                return;
            }
            SendMsg();
        }

        /// <summary>
        /// 发送自定义字节
        /// </summary>
        /// <param name="bytes"></param>
        public static void SendBytes(byte[] bytes)
        {
            // Requires Init to have created the port. The bytes are written as given.
            _serialPort.Write(bytes, 0, bytes.Length);
        }
    }
}
