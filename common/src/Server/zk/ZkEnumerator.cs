using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace common.Server.zk
{
    /// <summary>
    /// 中控相机
    /// </summary>
    public class ZkDeviceInfo
    {
        public string IpAddress { get; set; }
        public string FriendlyName { get; set; }
    }

    /// <summary>
    /// 搜索局域网内的中控相机：ONVIF 设备发现（WS-Discovery Probe，组播 239.255.255.250:3702），
    /// 每台应答的相机取其地址和 onvif 名称。
    /// </summary>
    public static class ZkEnumerator
    {
        public static IPEndPoint ProbeAddress = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 3702);
        public static int WaitMilliseconds = 1000;

        public static List<ZkDeviceInfo> EnumerateDevices()
        {
            var devices = new List<ZkDeviceInfo>();
            // A fresh MessageID on every call, because WS-Discovery devices may ignore a message
            // ID they have already answered. Types limits replies to ONVIF video transmitters.
            string probe = "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\">"
                + "<s:Header><a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</a:Action><a:MessageID>uuid:" + Guid.NewGuid()
                + "</a:MessageID><a:To s:mustUnderstand=\"1\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To></s:Header><s:Body><Probe xmlns=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\">"
                + "<d:Types xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dp0=\"http://www.onvif.org/ver10/network/wsdl\">dp0:NetworkVideoTransmitter</d:Types></Probe></s:Body></s:Envelope>";
            try
            {
                // Port 0 lets the system pick a free local port; cameras send their replies
                // straight back to it.
                using (var udp = new UdpClient(0))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(probe);
                    udp.Send(bytes, bytes.Length, ProbeAddress);
                    DateTime end = DateTime.Now.AddMilliseconds(WaitMilliseconds);
                    while (DateTime.Now < end)
                    {
                        // The timeout is recomputed on each turn so the whole wait stays within
                        // WaitMilliseconds. Math.Max keeps it at least 1, because a ReceiveTimeout
                        // of 0 means wait forever.
                        udp.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds);
                        IPEndPoint from = null;
                        string reply;
                        // A receive timeout, or any other socket error, ends the search and keeps
                        // the devices found so far.
                        try { reply = Encoding.UTF8.GetString(udp.Receive(ref from)); }
                        catch (SocketException) { break; }
                        // Anything that is not a ProbeMatch is skipped. A camera that answers more
                        // than once is listed only once, under its first reply.
                        if (!reply.Contains("ProbeMatch") || devices.Any(d => d.IpAddress == from.Address.ToString()))
                        {
                            continue;
                        }
                        // The name ends at whitespace or '<' and is percent-decoded. A camera
                        // without a name scope is listed under its address.
                        Match name = Regex.Match(reply, "onvif://www.onvif.org/name/([^\\s<]+)");
                        devices.Add(new ZkDeviceInfo
                        {
                            IpAddress = from.Address.ToString(),
                            FriendlyName = name.Success ? Uri.UnescapeDataString(name.Groups[1].Value) : from.Address.ToString(),
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller gets the devices found before the failure,
                // or an empty list.
                LogHelper.WriteLog("中控相机搜索异常：" + ex, "");
            }
            return devices;
        }
    }
}
