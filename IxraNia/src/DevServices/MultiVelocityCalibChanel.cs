using System;
using System.Net;
using Tools;

namespace DevServices
{
    /// <summary>
    /// 多速度标定通道：把传送带速度下发给相机
    /// </summary>
    public class MultiVelocityCalibChanel
    {
        private readonly QUALETRAAsyncTCPClient client = new QUALETRAAsyncTCPClient();
        private readonly string m_HostName;
        private readonly int m_Port;
        private bool connected = false;

        public MultiVelocityCalibChanel(string hostName, int port)
        {
            m_HostName = hostName;
            m_Port = port;
            client.UpdateNetStateEvent += (state, ip) =>
            {
                connected = state;
                Log3DCamera.LogInfo($"mulitiVelocityCalibChanel state:{state}");
            };
        }

        public void Start()
        {
            client.AsynConnect(m_HostName, m_Port, false);
        }

        public void Close()
        {
            client.Close(false);
        }

        /// <summary>
        /// 下发速度（大端4字节）
        /// </summary>
        public bool SendVariableVelocity(uint velocity)
        {
            if (!connected) return false;
            return client.Send(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)velocity)));
        }
    }
}
