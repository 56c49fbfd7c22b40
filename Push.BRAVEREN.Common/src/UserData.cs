/*
 * Gives UserVariables through a cache: GetData resolves the IUserDataProvider, gets a cache handle
 * built from the current method, and asks it for the provider-computed key, with InitData as the
 * creator.
 */
using System.Reflection;
using Push.Core;
using Push.Core.Caching;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
    public class UserData
    {
        public static UserVariables Variables => GetData<UserVariables>();

        static TData GetData<TData>()
        {
            var provider = AppRoot.Get<IUserDataProvider>();

            var VersionGetHandle = CustCachingFactory.Speed_GetOrCreate(Reflections.GetClassMethod(MethodBase.GetCurrentMethod()), R.Envir(115012001, "用户数据"), provider);

            var cacheKey = provider.CalcKey<TData>();

            return VersionGetHandle.GetOrCreate(cacheKey, () => provider.InitData<TData>());
        }
    }
}
