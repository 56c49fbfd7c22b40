/*
 * Describes a generic keyed cache with typed Set and Get, Remove, Contains, and a GetOrCreate that
 * takes a value factory.
 */
using System;

namespace SyraZo
{
    public interface ISlidingMemory
    {
        void Set<T>(string key, T data);
        T GetOrCreate<T>(string key, Func<T> dataFactory);
        T Get<T>(string key);
        void Remove(string key);
        bool Contains(string key);
    }
}
