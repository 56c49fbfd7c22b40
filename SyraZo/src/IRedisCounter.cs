/*
 * Describes a disposable set of integer counters reached through a server connection. It finds
 * keys by pattern, sums by pattern or by key list, and gets or sets single or batched values. It
 * increments or decrements by 1 unless another step is given.
 */
using System;

namespace SyraZo
{
    public interface IRedisCounter : IDisposable
    {
        string[] Keys(string pattern);

        long Sum(string pattern);

        long Sum(string[] listKeys);


        long Get(string key);
        RedisCounterValue[] Get(string[] listKeys);

        bool Set(string key, long value);
        bool Set(RedisCounterValue[] listValues);



        long Increment(string key, long value = 1);
        void Increment(string[] listKeys, long value = 1);
        long Decrement(string key, long value = 1);
        void Decrement(string[] listKeys, long value = 1);
    }
}
