/*
 * A do-nothing IApiLogger: both Write and WriteError accept the request, response, elapsed time
 * and error, and discard them.
 */
using System;

using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiNoneLogger : IApiLogger
    {
        #region IApiLogger 成员

        public void Write(ApiRequest request, ApiResponse response, TimeSpan elapsed)
        {
        }


        public void WriteError(ApiRequest request, ApiResponse response, TimeSpan elapsed, Exception except)
        {
        }

        #endregion
    }
}
