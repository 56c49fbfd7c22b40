/*
 * Opens one serial port from an FsConfig and registers PlaySoundFloorEnd as VoiceLayerHelper's
 * floor callback, so each floor event becomes motor commands on that port. With
 * MotorDriverConfig.Default.Customer set, the commands are hex strings read from settings.
 * Otherwise they are frames that ProtocolService builds through Linkage, chosen by the floor's
 * channel and by MaxPool. Init must run first, because the callback and Linkage read the static
 * config and serialPort it sets, and every write is skipped while HasInit is false.
 */
using common;
using System;
using System.Linq;
using System.Text;
using AlteFen;
using System.Threading;

using System.IO.Ports;
using PostSharp.Patterns.Diagnostics;
using System.Windows.Forms;

namespace MotorDriver
{
    /// <summary>
    /// 智物达一分四，一分二驱动
    /// </summary>
    public class Drivers
    {
        /// <summary>
        /// Set once by Init and then shared by every static member, so the class drives a single
        /// port and configuration at a time.
        /// </summary>
        private static FsConfig config;
        private static SerialPort serialPort;

        internal static bool HasInit
        {
            [Log]
            get
            {
                // True only while the port exists and is open; the write paths below check it and
                // send nothing otherwise.
                return serialPort?.IsOpen ?? false;
            }
        }

        /// <summary>
        /// 编码类
        /// </summary>
        private static readonly Encoding Ascii = Encoding.ASCII;

        /// <summary>
        /// 日志
        /// </summary>
        public static Action<string, string> Log = null;

        /// <summary>
        /// 当前模块名称
        /// </summary>
        public static string CurrentModuleName = "";

        [Log(AttributeExclude = true)]
        [LogParameterType(typeof(FsConfig))]
        public static void Init(FsConfig fs)
        {
            // A repeated call while the port is open returns here, so the new FsConfig is ignored
            // and the first one stays in use.
            if (HasInit)
            {
                return;
            }
            config = fs;
            VoiceLayerHelper.PlaySoundFloorEnd = PlaySoundFloorEnd;
            // Zero data bits or stop bits become 8 and 1 in config before the port is built.
            if (config.DataBits == 0) { config.DataBits = 8; }
            if (config.StopBits == 0) { config.StopBits = 1; }
            // Parity and StopBits are cast straight to the System.IO.Ports enums, so their
            // underlying values must match those enums.
            serialPort = new SerialPort(config.ComName, config.BaudRate, (System.IO.Ports.Parity)config.Parity, config.DataBits, (System.IO.Ports.StopBits)config.StopBits);
            // The handler is attached before Open, so receipts that arrive right after opening are
            // still logged.
            serialPort.DataReceived += SerialPort_DataReceived;
            LogHelper.SerialPortItem(serialPort, "MotorDriver");
            serialPort.Open();
            LogHelper.WriteLog($"智物达一分四初始化完成：{HasInit}");

        }

        /// <summary>
        /// 接收串口回执
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The receipt is read as text and re-encoded as ASCII only so it can be logged as hex;
            // any non-ASCII character shows as 3F ('?').
            string s = serialPort.ReadExisting();
            byte[] r = Ascii.GetBytes(s);
            Log?.Invoke("智物达一分四收到回执：" + BitConverter.ToString(r), CurrentModuleName);
        }

        /// <summary>
        /// 播声到达指定的楼层
        /// <param name="floor">到达的楼层</param>
        /// <param name="label">测试楼层标签</param> 
        /// </summary>
        [Log(AttributeExclude = true)]		
        private static void PlaySoundFloorEnd(string floor, Label label)
        {
            // In custom mode no protocol frames are built; the raw command text comes from
            // settings through TryGetFloorCmd.
            if (MotorDriverConfig.Default.Customer)
            {
                Log?.Invoke($"使用自定义分层命令：{floor}", CurrentModuleName);
                var cmdStr = string.Empty;
                var item = config.ConfigItems.FirstOrDefault(f => f.Floor == floor);
                // A configured channel other than "0" is the settings key, so floors that share a
                // channel share one command; otherwise the floor itself is the key.
                if (item != null && !string.IsNullOrEmpty(item.Channel) && item.Channel != "0")
                {
                    cmdStr = MotorDriverConfig.Default.TryGetFloorCmd(item.Channel);
                }
                else
                {
                    cmdStr = MotorDriverConfig.Default.TryGetFloorCmd(floor);
                }
                if (string.IsNullOrEmpty(cmdStr))
                {
                    Log?.Invoke($"没有通过分层：{floor}，找到命令", CurrentModuleName);
                }
                else if (cmdStr.Contains(","))
                {
                    // Entries alternate between a command and a delay: "A,500,B" writes A, sleeps
                    // 500 ms, then writes B.
                    var cmds = cmdStr.Split(',');
                    for (int i = 0; i < cmds.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            var b = Utils.StrToHexByte(cmds[i]);
                            Log?.Invoke($"发送自定义命令：{BitConverter.ToString(b)}", CurrentModuleName);
                            // Like the single-command path below, this loop writes only when
                            // HasInit.
                            if (HasInit)
                            {
                                serialPort.Write(b, 0, b.Length);
                            }
                        }
                        else
                        {
                            // Odd positions must be integers, because Convert.ToInt32 throws on
                            // other text; a zero or negative delay is skipped.
                            var n = Convert.ToInt32(cmds[i]);
                            if (n > 0)
                            {
                                Thread.Sleep(n);
                            }
                        }
                    }
                }
                else
                {
                    // Without a comma the whole string is one hex command, sent once.
                    var cmd = Utils.StrToHexByte(cmdStr);
                    if (HasInit)
                    {
                        Log?.Invoke($"发送自定义命令：{BitConverter.ToString(cmd)}", CurrentModuleName);
                        serialPort.Write(cmd, 0, cmd.Length);
                    }
                }

            }
            else
            {
                // A null, 0 or 4 MaxPool selects the four-way table; a floor with no ConfigItems
                // entry, or a channel outside "1" to "4", sends nothing.
                if (config.MaxPool == 0 || config.MaxPool == 4 || !config.MaxPool.HasValue)
                {
                    Log?.Invoke($"智物达一分四收到声音分层：{floor}", CurrentModuleName);
                    var item = config.ConfigItems.FirstOrDefault(f => f.Floor == floor);
                    if (item != null)
                    {
                        // Each case sends two commands: channels 1 and 2 send numbering 1 with
                        // direction true, then numbering 2; channels 3 and 4 send numbering 1 with
                        // direction false, then numbering 3. Within each pair the second command's
                        // direction is true for the first channel and false for the second.
                        switch (item.Channel)
                        {
                            case "1":
                                Log?.Invoke($"智物达一分四，渠道：1", CurrentModuleName);
                                Linkage(
                                    (true, 1, 0),
                                    (true, 2, config.RotationInterval)
                                    );
                                break;
                            case "2":
                                Log?.Invoke($"智物达一分四，渠道：2", CurrentModuleName);
                                Linkage(
                                    (true, 1, 0),
                                    (false, 2, config.RotationInterval)
                                    );
                                break;
                            case "3":
                                Log?.Invoke($"智物达一分四，渠道：3", CurrentModuleName);
                                Linkage(
                                    (false, 1, 0),
                                    (true, 3, config.RotationInterval)
                                    );
                                break;
                            case "4":
                                Log?.Invoke($"智物达一分四，渠道：4", CurrentModuleName);
                                Linkage(
                                    (false, 1, 0),
                                    (false, 3, config.RotationInterval)
                                    );
                                break;
                        }
                    }
                }
                // MaxPool 2 selects the two-way table; other values, such as 3, match neither
                // table and send nothing.
                if (config.MaxPool == 2)
                {
                    Log?.Invoke($"智物达一分二收到声音分层：{floor}", CurrentModuleName);
                    var item = config.ConfigItems.FirstOrDefault(f => f.Floor == floor);
                    if (item != null)
                    {
                        switch (item.Channel)
                        {
                            case "1":
                                Log?.Invoke($"智物达一分四，渠道：1", CurrentModuleName);
                                Linkage(
                                    (true, 1, 0),
                                    (true, 2, config.RotationInterval)
                                    );
                                break;
                            case "2":
                                Log?.Invoke($"智物达一分四，渠道：2", CurrentModuleName);
                                // Channel 2 sends only one command: numbering 1 with direction
                                // false, and no second command.
                                Linkage(
                                    (false, 1, 0)
                                    );
                                break;
                        }
                    }

                }

            }

        }

        /// <summary>
        /// 联动命令
        /// </summary>
        /// <param name="cmds"></param>
        [Log]
        [LogParameterType(typeof((bool direction, int numbering, byte sleep)[]))]
        public static void Linkage(params (bool direction, int numbering, byte sleep)[] cmds)
        {
            if (HasInit)
            {
                // A Speed of 0 or below falls back to 60; a configured 30 is passed through
                // unchanged.
                var speed = config.Speed <= 0 ? (byte)60 : config.Speed;
                foreach (var item in cmds)
                {
                    // Each tuple produces two writes: the built frame, and then the Build1Run
                    // frame for the same numbering.
                    var cmd = ProtocolService.Build(item.direction, item.numbering, item.sleep, speed);
                    Log?.Invoke($" direction:{item.direction} numbering:{item.numbering} sleep:{item.sleep} speed: {speed} 发送数据：{BitConverter.ToString(cmd)}", CurrentModuleName);
                    serialPort.Write(cmd, 0, cmd.Length);
                    // A CmdInterval pause follows every write, so a two-tuple channel makes four
                    // writes and blocks for four intervals.
                    Thread.Sleep(config.CmdInterval);
                    var cmd1 = ProtocolService.Build1Run(item.numbering);
                    Log?.Invoke($" direction:{item.direction} numbering:{item.numbering} sleep:{item.sleep} 发送数据：{BitConverter.ToString(cmd1)}", CurrentModuleName);
                    serialPort.Write(cmd1, 0, cmd1.Length);
                    Thread.Sleep(config.CmdInterval);
                }
            }
        }
    }
}
