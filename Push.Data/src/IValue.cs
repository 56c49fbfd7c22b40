/*
 * Declares a value typed by VType, with equality, type conversion, a non-null default and checks
 * against CLR types.
 */
using System;

namespace Push.Data
{    
    public interface IValue
    {       
        VType Type { get; }

        object Value { get; set; }
        object GetNotNullDefault();
        bool IsEqual(object value);
        object ChangeType(object value);
        bool IsMatch(Type type);
    }
}
