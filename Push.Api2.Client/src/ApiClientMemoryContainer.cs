using System;
using System.Collections;
using System.Reflection;
using Push.Api2.Core;
using Push.Core;
using Push.Utils;

namespace Push.Api2.Client
{
    /// <summary>
    /// 客户端接口容器：登记接口类型，按方法查找接口方法信息
    /// </summary>
    public class ApiClientMemoryContainer : IApiClientContainer
    {
        private readonly Hashtable hashServices = Hashtable.Synchronized(new Hashtable());

        public void Register(Type srvType)
        {
            // The lock makes the check and the Add one step, so two threads registering the same
            // type can't make Add fail on a duplicate key.
            lock (this.hashServices.SyncRoot)
            {
                if (!this.hashServices.ContainsKey(srvType))
                    this.hashServices.Add(srvType, new ApiServiceInfo(srvType));
            }
        }

        public bool IsRegister(Type srvType)
        {
            return this.hashServices.ContainsKey(srvType);
        }

        public ApiMethodInfo GetMethod(MethodInfo method)
        {
            // Linear search through every registered service. A method whose type was never
            // registered reaches the error below.
            foreach (ApiServiceInfo service in this.hashServices.Values)
            {
                foreach (ApiMethodInfo info in service.Methods)
                {
                    if (info.DeclareMethod == method) return info;
                }
            }
            Throw.NotExists(Fmt.Format(R.G(112010001, "{0}方法在动态接口中不存在，请检查客户端请求信息是否正确"), method.Name));
            return null;
        }
    }
}
