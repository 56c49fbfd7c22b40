using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace IxraNia
{
    /// <summary>
    ///     相机发现器
    /// </summary>
    public class CameraFinder
    {
        /// <summary>
        ///     当前机器有多少ip
        /// </summary>
        private System.Net.IPAddress[] allAddress = null;

        /// <summary>
        ///     局域网广播地址
        /// </summary>
        static IPEndPoint endPoint = new IPEndPoint(IPAddress.Broadcast, 8106);

        /// <summary>
        ///     发现命令
        /// </summary>
        private static readonly String strDiscovery = "CMD_DISCOVERY";

        /// <summary>
        ///     发现设备
        /// </summary>
        private List<CameraInfoKey> currentCamera = new List<CameraInfoKey>();

        /// <summary>
        ///     是否工作
        /// </summary>
        static bool IsFindCamera = false;

        /// <summary>
        ///     初始化
        /// </summary>
        public CameraFinder()
        {
            //获取 本机IP
            DiscoveryAllAddress();
        }

        /// <summary>
        /// 遍历该服务器支持的 IPAddress 获取所有的有效 IP
        /// </summary>
        private void DiscoveryAllAddress()
        {
            try
            {
                var ipList = System.Net.Dns.GetHostName();
                // Keeps only IPv4 addresses, since every socket here is created for InterNetwork.
                // On failure the exception is logged and allAddress keeps its previous value,
                // which is null when the constructor makes the first call.
                allAddress = System.Net.Dns.GetHostAddresses(ipList).Where(p => p.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray();
            }
            catch (Exception e)
            {
                Tools.Log3DCamera.LogError($"{e.ToString()}");
            }
        }

        private void ClientReceive_HintEvent(string hintInfo)
        {
            Console.WriteLine(hintInfo);
        }


        /// <summary>
        ///     修改相机IP地址
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="macAddr"></param>
        public static void EditCameraSetting(String udpAddress, String ipAddr, String macAddr, String netMask, String gateWay, UInt16 controlPort, UInt16 dataPort, ref String errorInfo)
        {
            try
            {
                // Packet layout in 22 bytes: 0-5 MAC, 6-9 IP, 10-13 mask, 14-17 gateway, 18-19
                // control port, 20-21 data port. The variable i carries the write position from
                // one section to the next.
                byte[] readBuffer = new byte[22];
                //通过TCP修改IP地址
                String[] strTargetMac = macAddr.Split(':');
                String[] strIp = ipAddr.Split('.');
                String[] strMask = netMask.Split('.');
                String[] strGateway = gateWay.Split('.');
                // Sends only when the MAC has six colon parts and each address has four dotted
                // parts. Otherwise the method returns without sending and leaves errorInfo
                // unchanged.
                if (strTargetMac.Length == 6 && strIp.Length == 4 && strMask.Length == 4 && strGateway.Length == 4)
                {
                    int i = 0;

                    //MAC
                    for (i = 0; i < strTargetMac.Length; i++)
                    {
                        // MAC parts are parsed as hex, so "1A" gives 26. A part that is not hex,
                        // or is above FF, throws and is reported through errorInfo.
                        readBuffer[i] = Convert.ToByte(strTargetMac[i], 16); //16进制字符发送
                    }
                    //ip
                    for (int j = 0; j < strIp.Length; j++)
                    {
                        // Address octets are decimal. A value such as "256" overflows a byte and
                        // ends in the catch block.
                        readBuffer[i] = Convert.ToByte(strIp[j], 10);
                        i++;
                    }
                    //mask
                    for (int j = 0; j < strMask.Length; j++)
                    {
                        readBuffer[i] = Convert.ToByte(strMask[j], 10);
                        i++;
                    }

                    //gate
                    for (int j = 0; j < strGateway.Length; j++)
                    {
                        readBuffer[i] = Convert.ToByte(strGateway[j], 10);
                        i++;
                    }
                    //控制端口
                    byte[] bytsControlPort = BitConverter.GetBytes(controlPort);
                    // BitConverter gives host order, so on a little-endian host reversing yields
                    // network order: 8105 (0x1FA9) becomes bytes 1F A9.
                    Array.Reverse(bytsControlPort);
                    bytsControlPort.CopyTo(readBuffer, i);
                    i += 2;
                    //数据端口
                    byte[] bytsDataPort = BitConverter.GetBytes(dataPort);
                    Array.Reverse(bytsDataPort);
                    bytsDataPort.CopyTo(readBuffer, i);

                    // The packet goes out as a UDP broadcast from port 9999 on the given local
                    // address to the static endPoint, not to the camera's own IP.
                    Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    _socket.Bind(new IPEndPoint(System.Net.IPAddress.Parse(udpAddress), 9999));
                    _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                    _socket.SendTo(readBuffer, endPoint);

                    Thread.Sleep(50);
                    _socket.Close();
                }

            }
            catch (Exception e)
            {
                // Only the exception message reaches the caller, and the same message is logged.
                errorInfo = e.Message;
                Tools.Log3DCamera.LogError(e.Message);
            }

        }

        /// <summary>
        /// 发现所有相机
        /// </summary>
        public List<CameraInfoKey> FindAllCamera(ref string ip)
        {
            // 是否获得的最新的信息
            DiscoveryAllAddress();
            // The result list and the static flag are reset on each call. Because the list field
            // itself is returned, a later call also empties a list a caller received earlier.
            currentCamera.Clear();
            IsFindCamera = false;

            // One task runs per local IPv4 address, so a camera can answer on whichever interface
            // it is attached to. The tasks are not awaited.
            foreach (var item in allAddress)
            {
                Task.Run(() =>
                {
                    //绑定端口8105是为了接收相机发过来的网络信息
                    var udpClient = new Tools.UdpClient();
                    Socket _ReciveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // GetCameraInfo is subscribed only when Tools.UdpClient reports the receiver
                    // set up on port 8105 of this address.
                    if (udpClient.Connect(item.ToString(), 8105, _ReciveSocket))
                    {
                        udpClient.GetValueEvent += new Tools.UdpClient.GetValueEventHandler(GetCameraInfo);
                    }

                    Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // Each task's sender binds port 9999 on its own local address, the same port
                    // EditCameraSetting uses.
                    _socket.Bind(new IPEndPoint(item, 9999));
                    _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                    DateTime dtStart = DateTime.Now;
                    Byte[] dataSend = Encoding.Default.GetBytes(strDiscovery);

                    Thread.Sleep(20);
                    Tools.Log3DCamera.LogInfo($"{item} send data");
                    int i = _socket.SendTo(dataSend, endPoint);


                    // Waits up to 2000 ms in 100 ms steps and leaves early once any reply has set
                    // the shared flag. So one found camera ends the wait for every task.
                    while (DateTime.Now.Subtract(dtStart).TotalMilliseconds <= 2000)
                    {
                        if (IsFindCamera)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }

                    _socket.Shutdown(SocketShutdown.Both);
                    _socket.Close();
                    _socket.Dispose();
                    // Removing a newly built delegate works because delegates compare equal by
                    // target and method.
                    udpClient.GetValueEvent -= new Tools.UdpClient.GetValueEventHandler(GetCameraInfo);
                    udpClient.Close(_ReciveSocket);
                    Thread.Sleep(100);

                });
            }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Restart();
            // Polls every 100 ms until the first camera lands in the list or 2500 ms pass, which
            // is beyond the tasks' 2000 ms window. It returns at the first camera, not after all
            // tasks finish.
            while (currentCamera.Count == 0 && sw.ElapsedMilliseconds <= 2500)
            {
                Thread.Sleep(100);
            }

            // If no reply set the flag, a fixed address is pinged and only a TimedOut result is
            // logged. A null status from a failed ping is not logged here.
            if (!IsFindCamera)
            {
                var pingState = PingIP("192.168.0.11");
                if (pingState == IPStatus.TimedOut)
                {
                    Tools.Log3DCamera.LogError($"ping 192.168.0.11 return :{pingState}");
                }
            }

            return currentCamera;
        }

        /// <summary>
        /// 发送报错信息
        /// </summary>
        private void SendErrorMes()
        {
            // The yyyyMMdd stamp is compared with the stored date. A message is sent only when
            // they differ, and the stamp is then written back, so at most one send happens per
            // stored day.
            var nowDate = DateTime.Now.ToString("yyyyMMdd");
            if (nowDate != Tools.VolumeConfig.SendMesDate)
            {
                var sendRes = Tools.SendMessageHelper.SendMessage();
                Tools.Log3DCamera.LogInfo("ping 不通消息发送返回状态:" + sendRes);
                Tools.XmlHelper.UpdateXMLInformation("/Config/cameraParam/SendMessageDate", nowDate);
            }
            else
                Tools.Log3DCamera.LogInfo("虽然今天ping不通，但是信息发过了，就不发了啊");
        }


        /// <summary>
        /// ping某个ip，查看返回状态
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        private IPStatus? PingIP(object ip)
        {
            var pingSender = new System.Net.NetworkInformation.Ping();

            System.Net.NetworkInformation.PingReply reply = null;
            try
            {
                // The object argument is cast to string inside the try, so a wrong type is logged
                // the same way as a ping failure.
                reply = pingSender.Send((string)ip);
            }
            catch (Exception e)
            {
                Tools.Log3DCamera.LogError("ping error:" + e.ToString());
            }
            // The result is null when Send threw, otherwise the reply's status.
            return reply?.Status;
        }

        /// <summary>
        /// 解析相机回应的数据，相机信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ip"></param>
        void GetCameraInfo(byte[] data, DateTime time, string ip)
        {
            try
            {
                if (data != null)
                {
                    // A reply must start with four 0xFF bytes. Fields then begin at offset 10, and
                    // bytes 4-9 are not read. A packet shorter than the fixed part throws on
                    // indexing, which is only logged.
                    if (data.Take(4).All(p => p == 0xFF))
                    {
                        IsFindCamera = true;
                        var dataBuff = data;
                        CameraInfoKey newCame = new CameraInfoKey();

                        //Maco地址
                        int index = 10;
                        // MAC bytes 10-15 are printed as two-digit uppercase hex joined by colons,
                        // so a first byte of 10 gives "0A".
                        newCame.MacAddress = dataBuff[index + 0].ToString("X2") + ":"
                            + dataBuff[index + 1].ToString("X2") + ":"
                            + dataBuff[index + 2].ToString("X2") + ":"
                            + dataBuff[index + 3].ToString("X2") + ":"
                            + dataBuff[index + 4].ToString("X2") + ":"
                            + dataBuff[index + 5].ToString("X2");
                        index += 6;


                        //ip地址
                        newCame.IpAddress = $"{dataBuff[index]}.{dataBuff[index + 1]}.{dataBuff[index + 2]}.{dataBuff[index + 3]}";
                        index += 4;

                        //子网掩码
                        newCame.SubnetMask = $"{dataBuff[index]}.{dataBuff[index + 1]}.{dataBuff[index + 2]}.{dataBuff[index + 3]}";
                        index += 4;

                        //网关
                        newCame.DefaultGateWay = $"{dataBuff[index]}.{dataBuff[index + 1]}.{dataBuff[index + 2]}.{dataBuff[index + 3]}";
                        index += 4;

                        //数据端口号
                        var dataChannelPortBytes = dataBuff.Skip(index).Take(2).ToArray();
                        Array.Reverse(dataChannelPortBytes);
                        newCame.DataChanelPort = BitConverter.ToUInt16(dataChannelPortBytes, 0);
                        index += 2;

                        //控制端口号
                        var controlChannelPortBytes = dataBuff.Skip(index).Take(2).ToArray();
                        Array.Reverse(controlChannelPortBytes);
                        newCame.ControlChanelPort = BitConverter.ToUInt16(controlChannelPortBytes, 0);
                        index += 2;

                        //软件版本长度
                        var bytesSoftVer = dataBuff.Skip(index).Take(2).ToArray();
                        Array.Reverse(bytesSoftVer);
                        // Each version string is prefixed by a 2-byte big-endian length. Skip and
                        // Take stop at the buffer end, so a short packet yields a truncated string
                        // rather than an exception.
                        UInt16 softVerLen = BitConverter.ToUInt16(bytesSoftVer, 0);
                        index += 2;
                        newCame.SoftVersion = Encoding.ASCII.GetString(dataBuff.Skip(index).Take(softVerLen).ToArray());
                        index += softVerLen;

                        //Algorithm版本长度
                        var bytesAlgVer = dataBuff.Skip(index).Take(2).ToArray();
                        Array.Reverse(bytesAlgVer);
                        int algVerLen = BitConverter.ToUInt16(bytesAlgVer, 0);
                        index += 2;
                        newCame.AlgVersion = Encoding.ASCII.GetString(dataBuff.Skip(index).Take(algVerLen).ToArray());

                        //广播的ip地址
                        newCame.BroadcastIp = ip;
                        // This runs from the receiver's event, while FindAllCamera polls the Count
                        // of this same list.
                        this.currentCamera.Add(newCame);
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.Log3DCamera.LogError(ex.ToString());
            }
        }
    }
}
