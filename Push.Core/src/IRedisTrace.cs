/*
 * Timing hook contract that records a method name, a key, an optional hash field and the elapsed
 * time, with an IsEnabled flag.
 */
using System;

namespace Push.Core
{
    public interface IRedisTrace
    {
        bool IsEnabled { get; }

        void Trace(string method, string key, TimeSpan elapsed);

        void Trace(string method, string key, string hashField, TimeSpan elapsed);
    }
}
