/*
 * Wraps a Sense RFID driver behind IRfidClient. The constructor creates the driver. Connect
 * configures the driver from SenseConfig, subscribes to its tag reports and opens it. Each tag in
 * a report is then raised separately through TagsReport. No tags reach subscribers before Connect
 * runs, because the handler is attached only there.
 */
using System;
using Sense;
using Sense.RFID;
using NLog;

namespace DalreNo.Sense
{
    ///<summary>先施-隧道机（RFID）连接客户端</summary>
    public class SenseRfidClient : IRfidClient
    {
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        //IRfidClient
        private IRfidDriver driver;
        private bool isOpen = false;
        public SenseRfidClient()
        {
            Console.WriteLine(SenseConfig.Default.ClearTime);
            driver = new RfidDriver();
        }

        public bool Connect(string ip)
        {
            try
            {
                SenseConfig config = SenseConfig.Default;

                _logger.Debug($"SenseRfidClient.ReaderParam({ip},"
                    + $"IsPower:{config.IsPower},ClearTime:{config.ClearTime},IsLog:{config.IsLog}"
                    + $",ReadMode:{config.ReadMode},ReadCount:{config.ReadCount},ReadTimeMax:{config.ReadTimeMax})");

                // The settings are applied before driver.Connect, as the ip followed by seven
                // SenseConfig values in positional order.
                driver.setReader(new ReaderParam(ip, config.IsPower, config.ReaderPower, config.ClearTime, config.IsLog,
                    config.ReadMode, config.ReadCount, config.ReadTimeMax));
                // Any earlier subscription is removed first, so calling Connect twice on one
                // instance still reports each tag once.
                driver.OnTagsReported -= new EventHandler<PushEventArgs>(Driver_OnTagsReported);
                driver.OnTagsReported += new EventHandler<PushEventArgs>(Driver_OnTagsReported);
                isOpen = driver.Connect();
                _logger.Debug($"SenseRfidClient.Connect = {isOpen}");
                return isOpen;
            }
            catch(Exception err)
            {
                // A throw from setReader or Connect is logged with the ip and returned as false,
                // leaving isOpen at its previous value.
                _logger.Error(err, $"SenseRfidClient.Connect({ip})");
                return false;
            }
        }

        /// <summary>
        /// Splits each driver report into single tags, so a three-tag report raises TagsReport
        /// three times. With no subscribers, the tags are dropped.
        /// </summary>
        private void Driver_OnTagsReported(object sender, PushEventArgs e)
        {
            foreach (string tag in e.TagList)
            {
                TagsReport?.Invoke(tag);
            }
        }

        public void Close()
        {
            driver.Close();
        }

        public event Action<string> TagsReport;

        public string Brand => "SenseRfidClient";

        public string Title => "先施-隧道机";

        /// <summary>
        /// Returns the flag from the last Connect rather than querying the driver.
        /// </summary>
        public bool IsOpen()
        {
            return isOpen;
        }

        public void LogInit(Action<string> action)
        {
        }
    }
}
