using System;
using NLog;
using ServiceStack.Logging;

namespace FENBEVIA
{
    /// <summary>OrmLite's log, written to NLog.</summary>
    public class FenbeviaLogger : ILog
    {
        /// <summary>
        /// Every OrmLite message goes to the NLog logger named "OrmLite", so NLog rules for that
        /// name control it.
        /// </summary>
        private static readonly NLog.ILogger logger = LogManager.GetLogger("OrmLite");

        public bool IsDebugEnabled => logger.IsDebugEnabled;

        public void Debug(object message)
        {
            logger.Debug(message);
        }

        public void Error(object message, Exception exception)
        {
            // A null message is logged as a null text, with the exception attached.
            logger.Error(exception, message?.ToString());
        }
    }
}
