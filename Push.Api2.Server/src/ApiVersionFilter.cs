/*
 * Rejects requests whose client version from ApiServer.GetClientVersion is missing, cannot be
 * parsed as System.Version, or is lower than the configured native MinVersion.
 */
using System;

using Push.Core;
using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiVersionFilter : IApiFilter
    {
        public string FilterID
        {
            get { return "VersionFilter"; }
        }

        public string FilterName
        {
            get { return R.Envir(113006002, "最低版本筛选器"); }
        }

        public void Request(ApiContext context, ApiLinkInConfig inConfig)
        {
            ApiNativeConfig config = ApiConfig.Native;
            string minVersion = config.MinVersion;
            string version = ApiServer.GetClientVersion(context.Request);
            // Components compare numerically, e.g. a minimum of 2.1 rejects 2.0.9 and accepts
            // 2.10; an empty version fails TryParse and is rejected.
            if (!Version.TryParse(version, out Version clientVersion) || new Version(minVersion) > clientVersion)
                throw new WarnException(1130009, R.G(113006001, "客户端版本过旧，请升级应用"));
        }

        public void ResponseFail(ApiContext context, ApiLinkInConfig inConfig)
        {
        }

        public void ResponseOK(ApiContext context, ApiLinkInConfig inConfig)
        {
        }
    }
}
