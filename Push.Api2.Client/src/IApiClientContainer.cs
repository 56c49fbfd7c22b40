/*
 * Registers API interface types and looks up the ApiMethodInfo for a reflected interface method.
 */
using System;
using System.Reflection;
using Push.Api2.Core;

namespace Push.Api2.Client
{
    public interface IApiClientContainer
    {
        //注册接口类
        void Register(Type srvType);

        //检测接口类是否正确
        bool IsRegister(Type srvType);

        /// <summary>
        /// 获取方法信息
        /// </summary>
        ApiMethodInfo GetMethod(MethodInfo method);
    }
}
