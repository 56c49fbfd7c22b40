/*
 * Builds and parses the serial frames exchanged with the printer. Every outgoing command goes
 * through BuildCmd, which wraps a one-letter ASCII command and an optional body in a fixed head, a
 * checksum, a length byte and a CR. BuildTextMsg, BuildMsg and BuildNorrarelCode form the text
 * bodies that BuildCmd carries. Incoming serial text is appended to the shared static list dts,
 * and MatchData pulls the first complete reply frame out of it, using search and match to find
 * where that frame starts so it can be removed.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WifiJet
{
    /// <summary>
    /// 喷码机 V07 _4.9.5.1 串口指令发送包类
    /// </summary>
    internal class CmdHelper
    {
        static readonly Encoding Ascii = Encoding.ASCII;

        internal static byte[] BuildClose()
        {
           return BuildCmd("Q");
        }

        internal static byte[] BuildOpenCmd()
        {
           return BuildCmd("P");
        }

        static SerialPort _serialPort;
        /// <summary>
        /// Receive buffer shared by every instance and by the static MatchData. Bytes accumulate
        /// here until MatchData removes a complete frame.
        /// </summary>
        internal static List<byte> dts = new List<byte>();

        internal void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var text = _serialPort.ReadExisting();
            // ReadExisting returns text, so it is turned back into bytes with ASCII before being
            // appended to dts.
            var cmd = Ascii.GetBytes(text);
            dts.AddRange(cmd);
            int startIdx;
            int length;
            // Only the first complete frame in dts is extracted per event. Any later frames stay
            // buffered for the next call.
            MatchData(out startIdx, out length);
        }


        internal static byte[] MatchData(out int startIdx, out int length)
        {
            startIdx = -1;
            length = 0;
            // Fewer than four bytes are not searched, and null is returned.
            if (dts?.Count < 4)
            {
                return null;
            }
            if (dts == null)
            {
                return null;
            }
            var arr = dts.ToArray();
            // The buffer is matched as dash-separated hex text, so bytes 16 3B 41 0D become
            // "16-3B-41-0D". Because every pair is dash-delimited, "0D" in the pattern can only
            // match a whole 0x0D byte, and the lazy .+? stops at the first one.
            var machesStr = BitConverter.ToString(arr);
            var rg = Regex.Match(machesStr, @"16\-3B\-.+?0D");
            if (rg.Success)
            {
                var resultByte = HexByteString(rg.Value);

                // The matched bytes are located again in the raw array so that exactly that span
                // is removed from dts. Bytes before and after it stay in place.
                var idx = search(arr, resultByte);
                dts.RemoveRange(idx, resultByte.Length);
                return resultByte;
            }
            return null;
        }

        internal static byte[] HexByteString(string str)
        {
            // Accepts dash-separated or plain hex pairs. With an odd character count, the integer
            // division drops the last character.
            str = str.Replace("-", "");
            var bytes = new byte[str.Length / 2];
            for (var i = 0; i < str.Length / 2; ++i)
            {
                bytes[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Scans left to right and returns the first index where needle occurs in haystack, or -1
        /// when it never does. The loop bound keeps every candidate start within range.
        /// </summary>
        internal static int search(byte[] haystack, byte[] needle)
        {
            for (int i = 0; i <= haystack.Length - needle.Length; ++i)
            {
                if (match(haystack, needle, i))
                {
                    return i;
                }
            }
            return -1;
        }

        internal static bool match(byte[] haystack, byte[] needle, int start)
        {
            // Rejects starts where the needle would run past the end of haystack, so the
            // comparison loop never indexes out of range.
            if (needle.Length + start > haystack.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < needle.Length; ++i)
                {
                    if (needle[i] != haystack[i + start])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// CLIP单行串口指令报
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        internal static byte[] BuildCmd(string cmd, Func<byte[]> body = null)
        {
            // Every frame starts with these five head bytes, and they are left out of the
            // checksum.
            byte[] cmdHead = new byte[] { 0x16, 0x2A, 0x01, 0x02, 0x50 };
            var cmdHeadList = new List<byte>();
            cmdHeadList.AddRange(cmdHead);
            List<byte> cmdBodyList = new List<byte>();
            cmdBodyList.AddRange(Ascii.GetBytes(cmd));
            if (body != null)
            {
                cmdBodyList.AddRange(body());
            }
            // The checksum is the sum of the command letter and body bytes, modulo 256. For "R"
            // alone it is 0x52 = 82.
            var sum = cmdBodyList.Sum(f => f) % 256;
            cmdHeadList.AddRange(cmdBodyList);
            //校验和
            cmdHeadList.Add((byte)sum);
            //EOT
            cmdHeadList.Add((byte)(cmdHeadList.Count + 2));
            //CR
            cmdHeadList.Add(13);
            return cmdHeadList.ToArray();
        }

        /// <summary>
        /// 分拣码信息转byte数字
        /// </summary>
        /// <param name="textNo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal static byte[] BuildTextMsg(byte textNo, string msg)
        {
            // For textNo 5 and msg "AB", the body is 'V', 5, 0, 2, 'A', 'B', and BuildCmd wraps it
            // in a frame.
            return CmdHelper.BuildCmd("V", body: () =>
            {
                return CmdHelper.BuildMsg(textNo, msg);
            });
        }

        internal static byte[] BuildMsg(byte textNo, string msg)
        {
            var bytesList = new List<byte>() { textNo };
            var strByte = BuildNorrarelCode(msg);
            bytesList.AddRange(strByte);
            return bytesList.ToArray();
        }

        /// <summary>
        /// 封装支持前台打印消息
        /// </summary>
        /// <param name="norrarelCode">实际收件人地址的单号</param>
        /// <returns></returns>
        internal static byte[] BuildNorrarelCode(string norrarelCode)
        {
            List<byte> datamap = new List<byte>();
            //消息体
            var codeByte = Ascii.GetBytes(norrarelCode);
            var length = codeByte.Length;
            //文本长度
            var datalenstr = length.ToString("D2");
            // The length is written as two decimal digits, each stored as its numeric value rather
            // than as an ASCII digit. A 15-character code gives "15" and the bytes 1 and 5.
            var d2 = Convert.ToByte(datalenstr[0].ToString()+ string.Empty);
            var d3 = Convert.ToByte(datalenstr[1].ToString()+ string.Empty);
            datamap.Add(d2);
            datamap.Add(d3);
            datamap.AddRange(codeByte);
            return datamap.ToArray();
        }
    }
}
