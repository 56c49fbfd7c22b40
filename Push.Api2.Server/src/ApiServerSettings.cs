/*
 * Implementations that ApiServerInitializer registers; Filters and Authorizes are iterated
 * directly there, so both must be non-null arrays.
 */
using Push.Core;

namespace Push.Api2.Server
{
    public class ApiServerSettings
    {
        public IApiContainer Container { get; set; }
        public IApiTokenStorage TokenStorage { get; set; }
        public IApiTradeStorage TradeStorage { get; set; }
        public IApiLogger Logger { get; set; }
        public IApiMonitor Monitor { get; set; }
        public IApiAuthorize[] Authorizes { get; set; }
        public IApiFilter[] Filters { get; set; }
    }
}
