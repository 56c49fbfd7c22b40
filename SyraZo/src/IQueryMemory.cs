/*
 * Describes a timed key cache that can also drop every key matching a predicate, or clear
 * everything.
 */
using System;

namespace SyraZo
{

    public interface IQueryMemory
    {
        void Set(string key, object value, int minutes);
        object Get(string key);
        void Remove(string key);

        void Remove(Predicate<string> predicate);

        void Clear();
    }
}
