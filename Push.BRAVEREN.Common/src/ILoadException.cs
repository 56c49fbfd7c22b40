/*
 * Carries a load failure as an exception, a message and an integer code, all settable.
 */
using System;

namespace Push.BRAVEREN.Common
{
    public interface ILoadException
    {
        Exception Exception { get; set; }

        string ErrMsg { get; set; }

        int ErrCode { get; set; }
    }
}
