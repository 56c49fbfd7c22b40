/*
 * Drives a serial-port device that is sent a channel command whenever a voice announcement for a
 * floor ends. Init opens the port once and registers PlaySoundFloorEnd with VoiceLayerHelper; that
 * callback looks up the floor's configured channel, and SendCmd writes an 8-byte channel frame,
 * waits 50 ms, then writes the fixed run frame. Replies are only logged as hex. Init must run
 * first, because it sets both config and serialPort.
 */
using common;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using AlteFen;

namespace GarvoVel
{
    public class Drivers
    {
        static FsConfig config = null;

        public static Action<string> Log;

        static SerialPort serialPort = null;
        private static readonly System.Text.Encoding Ascii = System.Text.Encoding.ASCII;
        /// <summary>
        /// 发送命令
        /// </summary>
        static byte[] cmdRun = new byte[] { 0x8A, 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x1F };

        /// <summary>
        /// False before Init or after the port closes; SendCmd checks it and drops commands
        /// silently in that case.
        /// </summary>
        internal static bool HasInit => serialPort?.IsOpen ?? false;

        [AutoCatch]
        public static void Init(FsConfig fs)
        {
            if (HasInit)
                return;
            config = fs;
            VoiceLayerHelper.PlaySoundFloorEnd = PlaySoundFloorEnd;
            serialPort = new System.IO.Ports.SerialPort(config.ComName, config.BaudRate, (Parity)config.Parity, config.DataBits, (StopBits)config.StopBits);
            serialPort.DataReceived += SerialPort_DataReceived;
            LogHelper.SerialPortItem(serialPort, "GarvoVel");
            serialPort.Open();
            LogHelper.WriteLog(string.Format("星辰粗分初始化完成：{0}", HasInit), "");
        }

        private static void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var data = serialPort.ReadExisting();
            // The reply arrives as a string, so bytes above 0x7F do not survive the ASCII round
            // trip and log as 3F.
            var p = Ascii.GetBytes(data);
            Log?.Invoke("星辰收到回执：" + BitConverter.ToString(p));
        }

        private static void PlaySoundFloorEnd(string floor, System.Windows.Forms.Label label)
        {
            Log?.Invoke("星辰收到声音分层：" + floor);
            // Only the first item with a matching Floor is used; with no match nothing is sent.
            var item = config.ConfigItems.FirstOrDefault(f => f.Floor == floor);
            if (item != null)
            {
                SendCmd(item.Channel);
            }
        }

        private static void SendCmd(string floor)
        {
            if (HasInit)
            {
                var cmd = new List<byte>();
                cmd.Add(0x85);
                // The channel picks this byte, which is repeated as the last byte: channel "2"
                // gives 85 41 3C 00 3C 00 00 41, and unknown channels give 00.
                switch (floor)
                {
                    case "1":
                        cmd.Add(0x01);
                        break;
                    case "2":
                        cmd.Add(0x41);
                        break;
                    default:
                        cmd.Add(0x00);
                        break;
                }
                cmd.Add(0x3C);
                cmd.Add(0x00);
                cmd.Add(0x3C);
                cmd.Add(0x00);
                cmd.Add(0x00);
                switch (floor)
                {
                    case "1":
                        cmd.Add(0x01);
                        break;
                    case "2":
                        cmd.Add(0x41);
                        break;
                    default:
                        cmd.Add(0x00);
                        break;
                }

                serialPort.Write(cmd.ToArray(), 0, cmd.ToArray().Length);
                LogCmd(cmd.ToArray());
                // Blocks the calling thread between the channel frame and the run frame.
                Thread.Sleep(50);
                serialPort.Write(cmdRun, 0, cmdRun.Length);
                LogCmd(cmdRun);
            }
        }

        private static void LogCmd(byte[] cmdRun)
        {
            var sb = new System.Text.StringBuilder();
            // Lowercase hex with no separators, so cmdRun logs as 8a1f00000000001f.
            for (int i = 0; i < cmdRun.Length; i++)
            {
                sb.Append(cmdRun[i].ToString("x2"));
            }
            var str = sb.ToString();
            LogHelper.WriteLog("发送设置命令为：" + str, "");
        }
    }
}
