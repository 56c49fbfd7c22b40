/*
 * Static wrapper that sends messages to one NLog logger; RFID readings are logged at Warn level
 * rather than Info.
 */
using NLog;
using System;

namespace DalreNo
{
    public class LogHelper
    {
        private static NLog.ILogger logger = LogManager.GetCurrentClassLogger();

        public static void Info(string message)
        {
            logger.Info(message);
        }

        public static void Rfid(string rfid)
        {
            logger.Warn(rfid);
        }

        public static void Error(string message)
        {
            logger.Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            // NLog's overload takes the exception before the message.
            logger.Error(ex, message);
        }
    }
}
