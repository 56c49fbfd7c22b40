/*
 * Talks to the security scanner over a TCP socket. SendCode wraps waybill codes in a frame between
 * 0x02 and 0x03 bytes, and OnDataReceive splits incoming bytes into frames that ParseReceive turns
 * into pass or NG entries. SecurityCheckResult and SendCodeTime hold the state shared with the
 * event classes. SendCode clears a code's old result and records its send tick, ParseReceive
 * compares the reply tick with that record, and the event classes poll SecurityCheckResult for the
 * verdict. The socket is set by the connect callback; until then SendCode only logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using common;
using common.Log;
using System.Net.Sockets;
using common.TcpHelper;

namespace SecurityCheckMachine
{
    /// <summary>
    /// 安检机服务
    /// </summary>
    public static partial class SecurityCheckMachineService
    {
        static INorrarelLog _norrarelLog = common.Log.LogManager.LogFactory.GetNorrarelLog("anjj");

        /// <summary>
        /// 安检结果
        /// </summary>
        public static Dictionary<string, bool> SecurityCheckResult = new Dictionary<string, bool>();

        /// <summary>
        /// 用来保存发送安检数据使用时间（发送时均使用environment.tickcount）
        /// </summary>
        public static Dictionary<string, int> SendCodeTime = new Dictionary<string, int>();


        /// <summary>
        /// Holds incoming bytes between calls of OnDataReceive until enough have arrived.
        /// </summary>
        private static List<byte> buffers = new List<byte>();

        /// <summary>
        /// 客户端
        /// </summary>
        public static Socket _client;


        /// <summary>
        /// 操作连接成功回调
        /// </summary>
        /// <param name="obj"></param>
        private static void OnSocketConnect(Socket obj)
        {
            _norrarelLog.LogDebug(string.Format("安检机连接成功:{0}", obj.RemoteEndPoint));
            // Replaces any earlier socket, so SendCode uses the one connected last.
            _client = obj;
        }


        /// <summary>
        /// OnDataReceive
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="time"></param>
        public static void OnDataReceive(byte[] buffer, int time)
        {
            // Example: a 10-byte chunk is held. When a later short chunk brings the total above
            // 17, the joined bytes are processed; a total of exactly 17 keeps waiting. A chunk of
            // 17 or more bytes is processed at once, after any held bytes.
            if (buffer.Length < 17)
            {
                buffers.AddRange(buffer);
                if (buffers.Count > 17)
                {
                    buffer = buffers.ToArray();
                    buffers.Clear();
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (buffers.Any())
                {
                    buffer = buffers.Concat(buffer).ToArray();
                    buffers.Clear();
                }
            }
            var index = 0;
            while (index < buffer.Length)
            {
                // A frame runs from a 0x02 byte to the next 0x03 byte. ParseReceive gets end -
                // start bytes taken from the 0x02 onward.
                var start = ByteMore.IndexOf(buffer, 0x02, index);
                if (start > -1)
                {
                    var end = ByteMore.IndexOf(buffer, 0x03, start);
                    if (end > start)
                    {
                        var len = end - start;
                        ParseReceive(buffer.SubBytes(start, len));
                        index = end + 1;
                        if (index - buffer.Length > 0)
                        {
                            var subBytes = buffer.Skip(index);
                            buffers.AddRange(subBytes);
                        }

                    }
                    else
                    {
                        // A start byte with no following end byte ends this call.
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

        }

        /// <summary>
        /// 发送单号
        /// </summary>
        /// <param name="norrarelCodes"></param>
        public static void SendCode(params string[] norrarelCodes)
        {
            if (_client == null || _client.Connected != true)
            {
                _norrarelLog.LogDebug("客户端未连接，安检机数据无法发送：" + string.Join(",", norrarelCodes));
                return;
            }
            foreach (var code in norrarelCodes)
            {
                // Removing the old result first stops a wait loop from reading a verdict left over
                // from an earlier send of the same code.
                if (SecurityCheckResult.ContainsKey(code))
                {
                    SecurityCheckResult.Remove(code);
                }
                if (SendCodeTime.ContainsKey(code))//理论上一定会走到
                {
                    SendCodeTime.Remove(code);
                }
                var now = Environment.TickCount;
                SendCodeTime[code] = now;
                _norrarelLog.LogDebug($"发送时间 {now}");
            }
            // Frame layout is 0x02, the length as decimal text, 0x2C (comma), the codes joined by
            // '&' in ASCII, then 0x03. For example, AB12 and CD3 give 02 "11" 2C "AB12&CD3" 03.
            var s = new List<byte> { 0x02 };
            s.AddRange(GetLen(norrarelCodes));
            s.Add(0x2C);
            var cmd = GetCodeCmd(norrarelCodes);
            s.AddRange(cmd);
            s.Add(0x03);
            var data = s.ToArray();
            _client.Send(data);
            _norrarelLog.LogDebug($"发送安检机单号：{string.Join("&", norrarelCodes)}--{BitConverter.ToString(data)}--{Environment.TickCount}");
        }



        /// <summary>
        /// ParseReceive
        /// </summary>
        /// <param name="bytes"></param>
        public static void ParseReceive(byte[] bytes)
        {
            // SubFromTo is given the comma and '(' byte values to take the code text, and '(' and
            // ')' to take the result. Any result text other than NG counts as a pass.
            var strCode = Encoding.ASCII.GetString(bytes.SubFromTo(0x2C, 0x28, s => s + 1, e => e - 1));//单号
            var result = Encoding.ASCII.GetString(bytes.SubFromTo(0x28, 0x29, s => s + 1, e => e - 1));

            var time = Environment.TickCount;
            var ok = result != "NG";

            int count = 0;
            try
            {
                // A reply for several codes joined by '&' stores the same result for each of them.
                if (strCode.Contains("&"))
                {
                    foreach (var s in strCode.Split('&'))
                    {
                        _norrarelLog.LogDebug($"收到安检结果：{s}-{result}");
                        if (SendCodeTime.ContainsKey(s))
                        {
                            count = time - SendCodeTime[s];
                            _norrarelLog.LogDebug($"{strCode}耗时: 当前tickcount={time}; 发送tickcount={SendCodeTime[s]}; 相差时间: {count} ms");
                            // Example: sent at 1000 and answered at 1080 gives 80 > 50, so the
                            // code is stored as a pass whatever the scanner said. The limit is
                            // ScanforSixscanEvent.waitTime, even for sends from ElroLinEvent.
                            if (count > ScanforSixscanEvent.waitTime)
                            {
                                SecurityCheckResult[s] = true;
                                _norrarelLog.LogDebug($"{strCode}返回安检结果无效，发送数据跟返回数据实际耗时: {count}ms，默认{ScanforSixscanEvent.waitTime}ms");
                            }
                            else
                            {
                                SecurityCheckResult[s] = ok;
                            }
                        }
                        else
                        {
                            SecurityCheckResult[s] = true;
                            _norrarelLog.LogDebug($"未发送过该单号: {strCode},sendcodetime长度为: {SendCodeTime.Count}");
                        }
                    }
                    return;
                }

                _norrarelLog.LogDebug($"收到安检结果：{strCode}-{result}");
                if (SendCodeTime.ContainsKey(strCode))
                {
                    count = time - SendCodeTime[strCode];
                    _norrarelLog.LogDebug($"{strCode}耗时: 当前tickcount={time}; 发送tickcount={SendCodeTime[strCode]}; 相差时间: {count} ms");
                    if (count > ScanforSixscanEvent.waitTime)
                    {
                        SecurityCheckResult[strCode] = true;
                        _norrarelLog.LogDebug($"{strCode}返回安检结果无效，发送数据跟返回数据实际耗时{count}ms，默认{ScanforSixscanEvent.waitTime}ms");
                    }
                    else
                    {
                        SecurityCheckResult[strCode] = ok;
                    }
                }
                else
                {
                    // A code never recorded by SendCode is stored as a pass.
                    SecurityCheckResult[strCode] = true;
                    _norrarelLog.LogDebug($"未发送过该单号: {strCode},sendcodetime长度为: {SendCodeTime.Count}");
                }
            }
            catch (Exception ex)
            {
                _norrarelLog.LogDebug($"触发异常,单号:{strCode},异常详情：" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取单号cmd
        /// </summary>
        /// <param name="norrarelCodes"></param>
        private static IEnumerable<byte> GetCodeCmd(string[] norrarelCodes)
        {
            // The codes are joined with '&' and encoded as ASCII, with no length prefix of their
            // own.
            var longString = string.Join("&", norrarelCodes);
            var ascii = Encoding.ASCII;
            var asciicd = ascii.GetBytes(longString);
            return asciicd;
        }


        /// <summary>
        /// 获取单号长度
        /// </summary>
        /// <param name="norrarelCodes"></param>
        /// <returns></returns>
        private static IEnumerable<byte> GetLen(string[] norrarelCodes)
        {
            // The sum of the code lengths, plus 2, plus the code count, as decimal ASCII text.
            // AB12 and CD3 give 4 + 3 + 2 + 2 = 11, sent as the two bytes for "11".
            var sum = norrarelCodes.Sum(innerArray => innerArray.Length);//-------加上多个单号的总长度
            var longbytes = Encoding.ASCII.GetBytes((sum + 2 + norrarelCodes.Length).ToString());
            return longbytes;
        }

    }
}
