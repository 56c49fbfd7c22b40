/*
 * Runs a TCP server that the printer connects to, and exchanges CmdHelper frames over that socket.
 * OpenServer starts StartServer on a background delegate. Each accepted connection replaces the
 * static client, gets the print-open command, and has its stream read by AsyncRead on a further
 * background delegate. Received bytes, trimmed of trailing zeros, flow through
 * ReceiveBufferCallback and OnReceiveData to the ReceiveData and ReceiveDataLog handlers. Sends
 * always target the client accepted last, and SendText records each new code with its hex command
 * in norrarelCodeList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WifiJet
{
    /// <summary>
    /// DTM601_WIFI 版本喷码机,TCP连接，php调用
    /// </summary>
    public class WifiJetTcpHelper
    {
        static readonly Encoding Ascii = Encoding.ASCII;

        static TcpListener _tcpListener;
        /// <summary>
        /// The most recently accepted connection. Every send, and the buffer size in every
        /// AsyncRead loop, uses it.
        /// </summary>
        static TcpClient client = null;
        static StringBuilder sb = new StringBuilder();
        public static Action<string> logAction;
        /// <summary>
        /// Holds at most one entry per Code: the first command built for that code.
        /// </summary>
        static List<CodeAndCmd> norrarelCodeList = new List<CodeAndCmd>();
        /// <summary>
        /// 初始化打印机
        /// </summary>
        /// <param name="port"></param>
        public static void Init(int port)
        {
            OpenServer(port);
        }
        static DateTime? lastTime = null;

        /// <summary>
        /// 发送打印机数据后
        /// </summary>
        public static event Action<byte[]> SendDataLog;


        /// <summary>
        /// 接收返回数据
        /// </summary>
        public static event Action<byte[]> ReceiveDataLog;

        /// <summary>
        /// 喷码机数据正常返回时
        /// </summary>
        public static Action<byte[]> ReceiveData;

        /// <summary>
        /// 当打印器成功返回时，二次打印时，代表打印成功
        /// </summary>
        public static event Action<string, string> SendCode;

        static void OpenServer(int port)
        {
            _tcpListener = new TcpListener(IPAddress.Any, port);
            Action<TcpClient, NetworkStream, byte[]> receiveBufferCallback = ReceiveBufferCallback;
            Action<Action<TcpClient, NetworkStream, byte[]>,
                 Action<TcpClient>> startServerFunc = StartServer;
            Action<TcpClient> receiveClient = ReceiveClient;
            // BeginInvoke runs the blocking accept loop on a pool thread, so Init returns at once.
            startServerFunc.BeginInvoke(receiveBufferCallback, receiveClient, null, null);
            logAction?.Invoke("开启服务端");
        }

        static void ReceiveClient(TcpClient obj)
        {
            // Records the connection time, then sends "P" to the new client before its read loop
            // is started.
            lastTime = DateTime.Now;
            //开启喷印模式
            OpenPrint();
            logAction?.Invoke("新连接");
        }

        static void StartServer(Action<TcpClient, NetworkStream, byte[]> receiveBufferCallback, Action<TcpClient> clientReceive)
        {
            _tcpListener.Start();
            while (true)
            {
                //1.接受客户端的连接
                client = _tcpListener.AcceptTcpClient();
                if (!client.Connected)
                {
                    // A client that is not connected ends the accept loop, so no further
                    // connections are accepted.
                    return;
                }
                clientReceive.Invoke(client);
                //在TCP通信中NetWorkStream是发送信息和读取信息的对象
                NetworkStream stream = client.GetStream();

                // Each connection gets its own read loop over its own stream, started without
                // waiting.
                new Action<NetworkStream, Action<TcpClient, NetworkStream, byte[]>>(AsyncRead).BeginInvoke(stream, receiveBufferCallback, null, null);
            }

        }

        static void AsyncRead(NetworkStream stream, Action<TcpClient, NetworkStream, byte[]> receiveBufferCallback)
        {
            while (true)
            {
                try
                {
                    #region 接受数据
                    //6.读取数据直到末尾
                    byte[] resultBytes = new byte[client.ReceiveBufferSize];
                    // The number of bytes read only detects a closed connection. Trailing zeros are
                    // cut off instead, so real trailing 0x00 bytes in the data are lost.
                    int readCount = stream.Read(resultBytes, 0, resultBytes.Length);
                    // A read of 0 bytes means the remote side closed, which ends this connection's
                    // loop.
                    if (readCount == 0)
                    {
                        logAction?.Invoke("连接已关闭");
                        break;
                    }
                    resultBytes = TrimBuffer(resultBytes);
                    if (resultBytes.Length == 0)
                    {
                        // A read of only zero bytes loops again at once.
                        continue;
                    }
                    logAction?.Invoke("收到喷码机返回数据：" + BitConverter.ToString(resultBytes));
                    receiveBufferCallback.Invoke(client, stream, resultBytes);
                    #endregion
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
                {
                    // Stream or disposal failures end the loop for this connection only.
                    common.LogHelper.Error("喷码机连接读取错误，异常详情: ", ex);
                    break;
                }
                catch (Exception ex)
                {
                    // Any other error, such as one thrown by a ReceiveData handler, is logged and
                    // reading continues.
                    common.LogHelper.Error("喷码机数据解析错误，异常详情: ", ex);
                }
            }

        }

        static byte[] TrimBuffer(byte[] buffer)
        {
            // Walks back from the last byte past every 0x00. {01, 02, 00, 00} gives dataSize 1 and
            // returns {01, 02}. An all-zero buffer gives dataSize -1 and an empty array.
            int dataSize = buffer.Length - 1;
            while (dataSize >= 0 && buffer[dataSize] == 0)
            {
                dataSize--;
            }
            byte[] data = new byte[dataSize + 1];
            Array.Copy(buffer, data, dataSize + 1);//循环拷贝
            return data;
        }

        /// <summary>
        /// 当接收到数据时
        /// </summary>
        /// <param name="tcpClient"></param>
        /// <param name="stream"></param>
        /// <param name="bytes"></param>
        private static void ReceiveBufferCallback(TcpClient tcpClient, NetworkStream stream, byte[] bytes)
        {
            OnReceiveData(bytes);
        }

        /// <summary>
        /// 发送分拣码消息
        /// </summary>
        /// <param name="i"></param>
        /// <param name="norrarelRealCode"></param>
        /// <param name="norrarelPCode"></param>
        public static void SendText(byte i, string norrarelRealCode, string norrarelPCode)
        {
            //判断位置
            var code = norrarelRealCode;
            var pcode = norrarelPCode;
            // The printed code must be a substring of the real code. Real "12345" with "345"
            // passes; with "999", the message is logged and nothing is sent.
            if (code.IndexOf(pcode) == -1)
            {
                logAction?.Invoke("喷印单号，必须在圆通真实的单号中");
                return;
            }
            // Body layout: the text number, byte 177, the length-prefixed real code, byte 241,
            // then the length-prefixed print code. For i 1, code "12345" and pcode "345", this
            // gives 1, 177, 0, 5, '1'..'5', 241, 0, 3, '3', '4', '5'.
            var cmd = CmdHelper.BuildCmd("V", body: () =>
            {
                List<byte> bytes = new List<byte>();
                var textNo = Convert.ToByte(i);
                var d2 = (byte)177;
                //圆通真实单号
                var byteCode1 = CmdHelper.BuildNorrarelCode(code);
                var d4 = (byte)241;
                //圆通分拣码
                var byteCode2 = CmdHelper.BuildNorrarelCode(pcode);
                bytes.Add(textNo);
                bytes.Add(d2);
                bytes.AddRange(byteCode1);
                bytes.Add(d4);
                bytes.AddRange(byteCode2);
                return bytes.ToArray();
            });
            logAction?.Invoke("实际单号: " + code + "，喷印单号: " + pcode);
            // SendCode fires before the send, and only while a client is connected. SendBytes
            // checks the connection again.
            if (client?.Connected ?? false)
            {
                OnSendCode(code, pcode);
            }
            var resultCmd = cmd.ToArray();
            //加入数据字典便于重置时检测什么重复
            if (norrarelCodeList.All(f => f.Code != code))
            {
                // When a code is already in the list, its first stored command is kept. Cmd holds
                // the BitConverter hex text of the full frame.
                norrarelCodeList.Add(new CodeAndCmd()
                {
                    Cmd = BitConverter.ToString(resultCmd),
                    Code = code
                });
            }
            SendBytes(resultCmd);
        }
        public static void SendBytes(byte[] cmd)
        {
            if (client == null)
            {
                logAction?.Invoke("无客户端连接，无法发送");
                return;
            }
            if (!client.Connected)
            {
                logAction?.Invoke("客户端断开连接，无法发送");
                return;
            }
            // Socket.Send returns the number of bytes it accepted. SendDataLog is raised after it,
            // whatever that count is.
            var realLength = client.Client.Send(cmd);
            SendDataLog?.Invoke(cmd);
            if (realLength > 0)
            {
                logAction?.Invoke("发送数据" + BitConverter.ToString(cmd) + ";发送成功字节数：" + realLength.ToString());
            }
            else
            {
                logAction?.Invoke("发送数据个数为0" + BitConverter.ToString(cmd) + ";发送返回字节数：" + realLength.ToString());
            }
        }

        public static void SendReset()
        {
            var cmd = CmdHelper.BuildCmd("R");
            SendBytes(cmd);
        }
        public static void OpenPrint()
        {
            logAction?.Invoke("开启喷印模式");
            //开启喷印模式
            var cmd = CmdHelper.BuildCmd("P");
            SendBytes(cmd);
        }

        /// <summary>
        /// ReceiveData runs before ReceiveDataLog. If ReceiveData throws, ReceiveDataLog is skipped
        /// and AsyncRead's general handler logs the error.
        /// </summary>
        private static void OnReceiveData(byte[] obj)
        {
            ReceiveData?.Invoke(obj);
            ReceiveDataLog?.Invoke(obj);
        }

        private static void OnSendCode(string arg1, string arg2)
        {
            SendCode?.Invoke(arg1, arg2);
        }
    }

    /// <summary>
    /// Pairs a real code with the hex text of the command built for it, as stored in
    /// norrarelCodeList.
    /// </summary>
    public class CodeAndCmd
    {
        public string Code { get; set; }
        /// <summary>
        /// BitConverter得到hex字节  格式可以有--，但需要去掉所有空格
        /// </summary>
        public string Cmd { get; set; }
    }
}
