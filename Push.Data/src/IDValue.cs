/*
 * Declares a value that carries a DType, a size and a fit mode, and can convert its input and
 * render itself as SQL text.
 */
using System;
using System.Data.Common;

namespace Push.Data
{
    public interface IDValue
    {       
        DType Type { get; }       
        int Size { get; }
        
        DFitType FitType { get; }
        void UseRaw();
        void UseFit(int size);

        object Value { get; set; }
        object ChangeType(object value);
        string ToSqlString();
    }
}
