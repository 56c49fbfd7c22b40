/*
 * Returns a key and initial data for each data type, and carries a caching version through
 * ICachingVersion.
 */
using Push.Core.Caching;

namespace Push.BRAVEREN.Common
{
    public interface ISysDataProvider : ICachingVersion
    {
        string CalcKey<TData>();

        TData InitData<TData>();
    }
}
