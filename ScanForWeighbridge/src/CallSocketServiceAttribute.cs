using System;

namespace NORRAREL.Automation.AcceptData.Service
{
    /// <summary>
    /// 标记由服务端（SocketService）调用的页面方法；方法体照常执行
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CallSocketServiceAttribute : Attribute
    {
        /// <summary>
        /// Keeps the service name exactly as given where the attribute is applied.
        /// </summary>
        public CallSocketServiceAttribute(string serviceName)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }
    }
}
