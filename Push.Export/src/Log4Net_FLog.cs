/*
 * Adapts the Push.Core IFlog interface onto a log4net logger and puts a fixed group tag in front
 * of every message, so several loggers that share one log4net name can be told apart in the
 * output. The level flags pass straight through to log4net's enabled checks, and each write method
 * formats its message before forwarding it.
 */
using log4net;
using System;

namespace Push.Export
{
    public class Log4Net_FLog : Push.Core.IFlog
    {
        private ILog log;
        private string group;
        public Log4Net_FLog(Type type, string group)
        {
            this.log = LogManager.GetLogger(type);
            // PadRight only lengthens, so short tags line up: "FX" becomes "FX--" and "API"
            // becomes "API-", while "Cust" stays as it is; longer tags are not cut.
            this.group = group.PadRight(4, '-');
        }

        public bool IsFatal { get { return this.log.IsFatalEnabled; } }

        public bool IsWarn { get { return this.log.IsWarnEnabled; } }

        public bool IsInfo { get { return this.log.IsInfoEnabled; } }

        public bool IsDebug { get { return this.log.IsDebugEnabled; } }

        public bool IsError { get { return this.log.IsErrorEnabled; } }

        protected string GetMessage(string msg)
        {
            // For group "FX" and message "started", this yields "FX-- started".
            return string.Format("{0} {1}", this.group, msg);
        }
        public void Debug(string message)
        {
            this.log.Debug(GetMessage(message));
        }

        public void Debug(string message, Exception ex)
        {
            this.log.Debug(GetMessage(message), ex);
        }

        public void Info(string message)
        {
            this.log.Info(GetMessage(message));
        }

        public void Info(string message, Exception ex)
        {
            this.log.Info(GetMessage(message), ex);
        }

        public void Warn(string message)
        {
            this.log.Warn(GetMessage(message));
        }

        public void Warn(string message, Exception ex)
        {
            this.log.Warn(GetMessage(message), ex);
        }

        public void Error(string message)
        {
            this.log.Error(GetMessage(message));
        }

        public void Error(string message, Exception ex)
        {
            this.log.Error(GetMessage(message), ex);
        }

        public void Fatal(string message)
        {
            this.log.Fatal(GetMessage(message));
        }

        public void Fatal(string message, Exception ex)
        {
            this.log.Fatal(GetMessage(message), ex);
        }
    }
}
