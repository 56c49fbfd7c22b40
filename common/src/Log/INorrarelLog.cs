using System;

namespace common.Log
{
    /// <summary>
    /// A named log of its own file.
    /// </summary>
    public interface INorrarelLog
    {
        void LogDebug(string message);
        void LogError(string message);
    }

    public class LogManager
    {
        public static LogManager LogFactory { get; } = new LogManager();

        /// <summary>
        /// The log writing to Logs\{name}.log.
        /// </summary>
        public INorrarelLog GetNorrarelLog(string name)
        {
            // Each call returns a new wrapper, but loggers are cached by name in LogHelper.
            // Wrappers with the same name therefore share one logger and one file.
            return new NorrarelLog(name);
        }

        private class NorrarelLog : INorrarelLog
        {
            private readonly string name;

            public NorrarelLog(string name)
            {
                this.name = name;
            }

            public void LogDebug(string message)
            {
                // The logger is looked up on every call, and the lookup returns the cached one.
                LogHelper.GetLogger(name).Debug(message);
            }

            public void LogError(string message)
            {
                LogHelper.GetLogger(name).Error(message);
            }
        }
    }
}
