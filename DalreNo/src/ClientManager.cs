/*
 * Keeps a fixed list of RFID client drivers and picks one that can connect to a given IP address.
 * Init must run first, because GetRfidClient reads the static list that Init creates.
 * GetRfidClient tries the brand named in ClientManagerConfig.Default first. Unless UseBrand is
 * "1", it then tries every other driver in list order and records the brand that connected as the
 * new default.
 */
using FenbeviaConfig;
using DalreNo.Sense;
using DalreNo.TcpClient;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace DalreNo
{
    /// <summary>
    /// 客户端驱动管理类
    /// </summary>
    public class ClientManager
    {
        /// <summary>
        /// Stays null until Init runs, and its order sets the fallback order used by GetRfidClient.
        /// </summary>
        public static List<IRfidClient> rfidClients;

        public static void Init()
        {
            rfidClients = new List<IRfidClient>();

            // The Sense driver is added first, so the fallback loop tries it before the TCP
            // driver.
            rfidClients.Add(new SenseRfidClient());
            rfidClients.Add(new TcpRfidClient());
        }

        public static List<IRfidClient> GetAllRfidClients()
        {
            return rfidClients;
        }

        public static IRfidClient GetRfidClient(string ip)
        {
            string usedBrand = "";
            if (!string.IsNullOrEmpty(ClientManagerConfig.Default.Brand))
            {
                logger.Info("默认驱动：" + ClientManagerConfig.Default.Brand);
                // SingleOrDefault throws if two drivers share the configured brand and gives null
                // if none match; on no match, usedBrand stays empty and the loop below tries every
                // driver.
                var broandClient = rfidClients.SingleOrDefault(f => f.Brand == ClientManagerConfig.Default.Brand);
                if (broandClient != null)
                {
                    if (broandClient.Connect(ip))
                    {
                        logger.Info("默认客户端连接成功：" + broandClient.Brand);
                        ClientManagerConfig.Default.Brand = broandClient.Brand;
                        NorrarelSetting.Instance.Save();
                        logger.Info("默认驱动保存到配置：" + broandClient.Brand);
                        return broandClient;
                    }
                    // Remembered so the fallback loop skips the driver that just failed; for
                    // example, if default "X" fails, only brands other than "X" are tried.
                    usedBrand = broandClient.Brand;
                }
            }
            // When UseBrand is "1", only the configured brand may be used, so a failed or
            // unmatched default ends the search with null.
            if (ClientManagerConfig.Default.UseBrand == "1")
            {
                return null;
            }
            foreach (var client in rfidClients)
            {
                if (client.Brand != usedBrand)
                {
                    if (client.Connect(ip))
                    {
                        // Stored as the default, so the next call in this process tries this
                        // driver first.
                        ClientManagerConfig.Default.Brand = client.Brand;
                        NorrarelSetting.Instance.Save();
                        logger.Info("客户端连接成功：" + client.Brand);
                        return client;
                    }
                }
            }
            return null;
        }

        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();
    }
}
