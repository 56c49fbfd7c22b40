/*
 * Has the same shape as ISysDataProvider: a key and initial data for each type, plus a caching
 * version.
 */
using Push.Core.Caching;

namespace Push.BRAVEREN.Common
{
    public interface IUserDataProvider : ICachingVersion
    {
        string CalcKey<TData>();

        TData InitData<TData>();
    }
}
