/*
 * Declares serializing an object to a string with settings, and rebuilding it from a string and a
 * target type.
 */
using System;

namespace Push.Data
{
    public interface IStringSerializer
    {
        string Serialize(object obj, StringSerializerSettings settings);
        object Deserialize(string dataStr, Type objType);
    }
}
