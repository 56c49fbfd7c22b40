/*
 * Logging contract with five levels from Debug to Fatal. Each level has an Is flag that callers
 * can test before building a costly message. Each level also has two overloads, one with an
 * Exception and one without.
 */
using System;

namespace Push.Core
{
    public interface IFlog
    {
        bool IsFatal { get; }
        bool IsWarn { get; }
        bool IsInfo { get; }
        bool IsDebug { get; }
        bool IsError { get; }

        void Debug(string message);
        void Debug(string message, Exception ex);

        void Info(string message);
        void Info(string message, Exception ex);

        void Warn(string message);
        void Warn(string message, Exception ex);

        void Error(string message);
        void Error(string message, Exception ex);

        void Fatal(string message);
        void Fatal(string message, Exception ex);
    }
}
