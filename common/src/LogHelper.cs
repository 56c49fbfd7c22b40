using common.Log;

using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Concurrent;
using System.IO.Ports;

namespace common
{
    /// <summary>
    /// The suite's log: each kind of message goes to its own file under Logs\ beside the program
    /// (the folder the log upload in MyWebSocket collects).
    /// </summary>
    public static partial class LogHelper
    {
        private static readonly ConcurrentDictionary<string, log4net.ILog> loggers = new ConcurrentDictionary<string, log4net.ILog>();

        /// <summary>
        /// "SerialPort" and "Error" are also the names used by SerialPort() and Error() below, so
        /// these logs write to the same files.
        /// </summary>
        public static INorrarelLog SerialPortInfo = LogManager.LogFactory.GetNorrarelLog("SerialPort");
        public static INorrarelLog MonitorInfo = LogManager.LogFactory.GetNorrarelLog("Monitor");
        public static INorrarelLog MethodInfo = LogManager.LogFactory.GetNorrarelLog("Method");
        public static INorrarelLog dropOutput = LogManager.LogFactory.GetNorrarelLog("dropOutput");
        public static INorrarelLog logerror = LogManager.LogFactory.GetNorrarelLog("Error");

        /// <summary>
        /// A logger writing to Logs\{name}.log, one file per day.
        /// </summary>
        internal static log4net.ILog GetLogger(string name)
        {
            // The appender is built only the first time a name is seen. Later calls return the
            // cached logger.
            return loggers.GetOrAdd(name, n =>
            {
                var hierarchy = (Hierarchy)log4net.LogManager.GetRepository(typeof(LogHelper).Assembly);
                var layout = new PatternLayout("%date [%thread] %-5level %message%newline");
                layout.ActivateOptions();
                var appender = new RollingFileAppender
                {
                    Name = n,
                    File = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", n + ".log"),
                    AppendToFile = true,
                    RollingStyle = RollingFileAppender.RollingMode.Date,
                    DatePattern = "yyyyMMdd",
                    StaticLogFileName = true,
                    LockingModel = new FileAppender.MinimalLock(),
                    Encoding = System.Text.Encoding.UTF8,
                    Layout = layout,
                };
                appender.ActivateOptions();
                var logger = (Logger)hierarchy.GetLogger(n);
                // Additivity is off, which keeps messages out of any appender on the root logger.
                // Level.All lets Debug messages through.
                logger.Additivity = false;
                logger.Level = log4net.Core.Level.All;
                logger.AddAppender(appender);
                // An unconfigured log4net repository disables every level, so nothing would be
                // written without this.
                hierarchy.Configured = true;
                return log4net.LogManager.GetLogger(typeof(LogHelper).Assembly, n);
            });
        }

        public static void WriteLog(string message)
        {
            GetLogger("Log").Info(message);
        }

        /// <summary>
        /// A non-empty type names its own file: Log{type}.log.
        /// </summary>
        public static void WriteLog(string message, string type)
        {
            // An empty type writes to Log.log, the same file as WriteLog(message).
            GetLogger("Log" + type).Info(message);
        }

        public static void Error(string message)
        {
            GetLogger("Error").Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            GetLogger("Error").Error(message, ex);
        }

        public static void PrintWriteLog(string message)
        {
            GetLogger("Print").Info(message);
        }

        public static void WeighWriteLog(string message)
        {
            GetLogger("Weigh").Info(message);
        }

        public static void SerialPort(string message)
        {
            GetLogger("SerialPort").Info(message);
        }

        /// <summary>
        /// Records the settings a serial port is opened with, under the name the caller gives it.
        /// </summary>
        public static void SerialPortItem(SerialPort serialPort, string name)
        {
            // Written as, for example, "name: COM1,9600,None,8,One".
            GetLogger("SerialPort").Info($"{name}: {serialPort.PortName},{serialPort.BaudRate},{serialPort.Parity},{serialPort.DataBits},{serialPort.StopBits}");
        }

        public static void Monitor(string message)
        {
            GetLogger("Monitor").Info(message);
        }

        public static void StatisticsLog(string message)
        {
            GetLogger("Statistics").Info(message);
        }

        public static void CameraWriteLog(string message)
        {
            GetLogger("Camera").Info(message);
        }
    }
}
