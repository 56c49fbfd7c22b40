/*
 * Drives a serial-connected roller scale. Load reads the configuration and, when the add type is
 * 直联动态地磅 and CommunicationMode is not "3", calls Init to open a static SerialPort. Init also hooks
 * VoiceLayerHelper.PlaySoundFloorEnd so that each such callback runs DriveRun. DriveRun, only when
 * CommunicationMode is "1", picks a direction command and sends it, then a run command. The port
 * and the init flag are static, so every instance and caller shares them.
 */
using BizEntity;
using common;
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace RollerWeightHelper
{
    public class Module
    {
        public static void Load()
        {
            var Config = ToolsSystemConfig.GetConfig();
            if (ModeAddType.直联动态地磅 == Config.ModeInfo.ModeAdd_Type)
            {
                if ("3" != Config.ModeInfo.CommunicationMode)
                {
                    RollerWeight.Init(Config.ModeInfo.RollWeightCom, Config.ModeInfo.RollWeightBaudrate);
                }
            }
        }
    }
    /// <summary>
    /// 直联动态地磅
    /// </summary>
    public class RollerWeight : IDisposable
    {
        private static SerialPort spRoll = null;
        private const string strTurnLeft = "85 41 3c 00 3c 00 00 41";
        private const string strTurnRight = "85 01 3c 00 3c 00 00 01";
        private const string strRun = "8a 1f 00 00 00 00 00 1f";
        private static bool bIsRollInit = false;
        /// <summary>
        /// Configures and opens the port only when it is not already open, so repeated calls reuse
        /// the existing static port. A non-numeric baudRate or DateBits makes Convert.ToInt32 throw
        /// before Open is reached.
        /// </summary>
        public static void Init(string comPort, string baudRate, string DateBits = "8")
        {
            if (spRoll == null)
                spRoll = new SerialPort();

            if (!spRoll.IsOpen)
            {
                spRoll.PortName = comPort;
                string strBaudRate = baudRate;
                string strDateBits = DateBits;
                Int32 iBaudRate = Convert.ToInt32(strBaudRate);
                Int32 iDateBits = Convert.ToInt32(strDateBits);
                spRoll.BaudRate = iBaudRate;
                spRoll.DataBits = iDateBits;
                spRoll.StopBits = StopBits.One;
                spRoll.Parity = Parity.None;
                LogHelper.SerialPortItem(spRoll, nameof(spRoll));
                spRoll.Open();
                // Plain assignment replaces any earlier PlaySoundFloorEnd handler rather than
                // adding to it; the floor and label arguments are ignored.
                VoiceLayerHelper.PlaySoundFloorEnd = (floor,label) =>
                {
                    DriveRun();
                    return;
                };
                if (spRoll.IsOpen)
                {
                    LogHelper.WriteLog("初始化皮带秤成功！");
                    // DriveRun refuses to send anything until this flag is set.
                    bIsRollInit = true;
                }
                else
                {
                    LogHelper.WriteLog("初始化皮带秤失败！");
                }
            }
        }

        //转16进制
        public static byte[] strToHexByte(string hexString)
        {
            // Spaces are stripped first, so "0a ff" becomes "0aff" and yields the bytes 0x0A and
            // 0xFF. Each pair of characters is parsed as base 16, and a pair that is not hex makes
            // Convert.ToByte throw.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += "";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        /// <summary>
        /// Writes the set command, waits 50 ms, then writes the run command, falling back to strRun
        /// when strRunCmd is null or empty.
        /// </summary>
        [AutoCatch]
        private static void DriveRun(string strSetCmd, string strRunCmd = "")
        {

                if (bIsRollInit == false)
                {
                    LogHelper.WriteLog("串口初始化失败，请检查串口配置");
                    return;
                }
                if (string.IsNullOrEmpty(strSetCmd))
                {
                    LogHelper.WriteLog("设置命令不能为空");
                    return;
                }
                byte[] HexCmd = new byte[strSetCmd.Length];
                HexCmd = strToHexByte(strSetCmd);
                spRoll.Write(HexCmd, 0, HexCmd.Length);
                System.Threading.Thread.Sleep(50);
                if (string.IsNullOrEmpty(strRunCmd))
                {
                    HexCmd = strToHexByte(strRun);
                }
                else
                {
                    HexCmd = strToHexByte(strRunCmd);
                }
                spRoll.Write(HexCmd, 0, HexCmd.Length);
                LogHelper.WriteLog("驱动动态秤命令发送成功");
        }

        ~RollerWeight()
        {
            // Passes true, so finalizing any instance also disposes the shared static port.
            Dispose(true);
        }
        private readonly static string Apppath = Path.Combine(Application.StartupPath, "Module");

        /// <summary>
        /// Does nothing unless CommunicationMode is "1". If direction.txt exists in the Module
        /// folder under the startup path, strTurnLeft is sent; otherwise strTurnRight is sent. Only
        /// the file's existence is checked, not its contents.
        /// </summary>
        public static void DriveRun()
        {

            if (ToolsSystemConfig.GetConfig().ModeInfo.CommunicationMode == "1")
            {
                string strSetCmd = "";
                if (!File.Exists(Path.Combine(Apppath, "direction.txt")))
                {

                    strSetCmd = strTurnRight;
                }
                else
                {
                    strSetCmd = strTurnLeft;
                }
                DriveRun(strSetCmd);
            }
        }
        private void ReleaseUnmanagedResources()
        {
        }
        private void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
            if (disposing)
            {
                // This disposes the class-wide static port rather than a per-instance resource.
                // The null-conditional call covers the case where Init never ran.
                spRoll?.Dispose();
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。  请将清理代码放入上面的 Dispose(bool disposing) 中。
            Dispose(true);
            // Stops the finalizer from running Dispose a second time for this instance.
            GC.SuppressFinalize(this);
        }

    }
}
