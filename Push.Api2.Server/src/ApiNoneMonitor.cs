/*
 * A do-nothing IApiMonitor whose begin, end and failure hooks ignore their arguments, so requests
 * can run while every monitoring call has no effect.
 */
using System;

using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiNoneMonitor : IApiMonitor
    {
        #region IApiMonitor 成员

        public void BeginRequest(ApiRequest request)
        {
        }

        public void EndRequest(ApiRequest request, ApiResponse response, TimeSpan elapsed)
        {
        }

        public void EndRequestFail(ApiRequest request, ApiResponse response, TimeSpan elapsed, Exception except)
        {
        }

        #endregion
    }
}
