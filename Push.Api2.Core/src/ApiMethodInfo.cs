/*
 * Describes one callable API method of a service, built by reflection from the attributes on its
 * MethodInfo. The first constructor reads a plain method. The second reads a method reached
 * through a property of the service and prefixes its name with that property's name. The third
 * copies an existing description onto another service. CreateBy settles the HTTP verb, public
 * name, declared version, ETag use, multi-version type and the two authorization flags, and
 * HasFileParameter tells whether the method takes uploaded files. All properties have private
 * setters, so outside code cannot change an instance after construction.
 */
using System;
using System.Reflection;

using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.Api2.Core
{
    /// <summary>
    /// 接口方法
    /// </summary>
    [Serializable]
    public class ApiMethodInfo : INamedItem
    {
        /// <summary>
        /// 构建实例
        /// </summary>
        /// <param name="service">服务信息</param>
        /// <param name="methodInfo">方法信息</param>
        public ApiMethodInfo(ApiServiceInfo service, MethodInfo methodInfo)
        {
            // Service is assigned before CreateBy runs, so an override of the virtual CreateBy can
            // already read it.
            Service = service;

            CreateBy(methodInfo);
        }

        /// <summary>
        /// 构建实例
        /// </summary>
        /// <param name="service">服务信息</param>
        /// <param name="external">扩展服务属性</param>
        /// <param name="methodInfo">方法信息</param>
        public ApiMethodInfo(ApiServiceInfo service, PropertyInfo external, MethodInfo methodInfo)
        {
            Service = service;

            CreateBy(external, methodInfo);
        }

        /// <summary>
        /// 权限组拷贝
        /// </summary>
        /// <param name="service">服务信息</param>
        /// <param name="info">方法信息</param>
        public ApiMethodInfo(ApiServiceInfo service, ApiMethodInfo info)
        {
            // Copies every attribute-derived value of an existing description, including External
            // and DeclareMethod, and binds it to the given service without reading attributes
            // again.
            Service = service;

            External = info.External;

            Name = info.Name;
            Method = info.Method;
            UseETag = info.UseETag;
            UseMultiVersion = info.UseMultiVersion;
            MultiVersion = info.MultiVersion;

            RequestAuthorize = info.RequestAuthorize;
            NonAuthorize = info.NonAuthorize;

            DeclareVersion = info.DeclareVersion;
            DeclareMethod = info.DeclareMethod;
        }

        /// <summary>
        /// 服务信息
        /// </summary>
        public ApiServiceInfo Service { get; private set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 方法
        /// </summary>
        public ApiMethod Method { get; private set; }

        /// <summary>
        /// 使用ETAG
        /// </summary>
        public bool UseETag { get; private set; }

        /// <summary>
        /// 多版本
        /// </summary>
        public bool UseMultiVersion { get; private set; }

        /// <summary>
        /// 多版本实现类
        /// </summary>
        public Type MultiVersion { get; private set; }

        /// <summary>
        /// 需要验证
        /// </summary>
        public bool RequestAuthorize { get; private set; }

        /// <summary>
        /// 匿名访问
        /// </summary>
        public bool NonAuthorize { get; private set; }

        /// <summary>
        /// 声明版本
        /// </summary>
        public string DeclareVersion { get; private set; }

        /// <summary>
        /// 声明方法
        /// </summary>
        public MethodInfo DeclareMethod { get; private set; }

        /// <summary>
        /// 构建方法操作
        /// </summary>
        /// <param name="declareMethod">声明方法</param>
        protected virtual void CreateBy(MethodInfo declareMethod)
        {
            // The verb attributes are checked in a fixed order (Get, Post, Put, Patch, Delete,
            // WebSocket), and only the first one found is used; e.g. a method carrying both
            // ApiPost and ApiPut is treated as Post.
            if (declareMethod.IsDefined<ApiGetAttribute>())
            {
                ApiGetAttribute attr = declareMethod.GetAttribute<ApiGetAttribute>();
                // An empty attribute name falls back to the CLR method name; e.g. ApiGet with no
                // name on a method GetOrders gives "GetOrders", while an attribute naming it
                // "list" gives "list".
                Name = !attr.Name.IsEmpty() ? attr.Name : declareMethod.Name;
                Method = ApiMethod.Get;
                // Only the Get branch can turn ETag on, and only when ApiETag is also present;
                // every other branch sets it false.
                UseETag = declareMethod.IsDefined<ApiETagAttribute>();
                DeclareVersion = attr.Version;
                DeclareMethod = declareMethod;
            }
            else if (declareMethod.IsDefined<ApiPostAttribute>())
            {
                ApiPostAttribute attr = declareMethod.GetAttribute<ApiPostAttribute>();
                Name = !attr.Name.IsEmpty() ? attr.Name : declareMethod.Name;

                Method = ApiMethod.Post;
                UseETag = false;
                DeclareVersion = attr.Version;
                DeclareMethod = declareMethod;
            }
            else if (declareMethod.IsDefined<ApiPutAttribute>())
            {
                ApiPutAttribute attr = declareMethod.GetAttribute<ApiPutAttribute>();
                Name = !attr.Name.IsEmpty() ? attr.Name : declareMethod.Name;

                Method = ApiMethod.Put;
                UseETag = false;
                DeclareVersion = attr.Version;
                DeclareMethod = declareMethod;
            }
            else if (declareMethod.IsDefined<ApiPatchAttribute>())
            {
                ApiPatchAttribute attr = declareMethod.GetAttribute<ApiPatchAttribute>();
                Name = !attr.Name.IsEmpty() ? attr.Name : declareMethod.Name;

                Method = ApiMethod.Patch;
                UseETag = false;
                DeclareVersion = attr.Version;
                DeclareMethod = declareMethod;
            }
            else if (declareMethod.IsDefined<ApiDeleteAttribute>())
            {
                ApiDeleteAttribute attr = declareMethod.GetAttribute<ApiDeleteAttribute>();
                Name = !attr.Name.IsEmpty() ? attr.Name : declareMethod.Name;

                Method = ApiMethod.Delete;
                UseETag = false;
                DeclareVersion = attr.Version;
                DeclareMethod = declareMethod;
            }
            else if (declareMethod.IsDefined<WebSocketAttribute>())
            {
                WebSocketAttribute attr = declareMethod.GetAttribute<WebSocketAttribute>();
                Name = !attr.Name.IsEmpty() ? attr.Name : declareMethod.Name;

                Method = ApiMethod.Websocket;
                UseETag = false;
                DeclareVersion = attr.Version;
                DeclareMethod = declareMethod;
            }
            else
            {
                // A method with no verb attribute is still exposed, as Post under its own name
                // with an empty declared version.
                Name = declareMethod.Name;

                Method = ApiMethod.Post;
                UseETag = false;
                DeclareVersion = string.Empty;
                DeclareMethod = declareMethod;
            }

            // MultiVersion is assigned only in this branch; otherwise it keeps its default null on
            // this path.
            if (declareMethod.IsDefined<ApiMultiVersionAttribute>())
            {
                ApiMultiVersionAttribute attr = declareMethod.GetAttribute<ApiMultiVersionAttribute>();
                UseMultiVersion = true;
                MultiVersion = attr.Type;
            }
            else
            {
                UseMultiVersion = false;
            }

            // Both flags are read independently from their own attributes, so nothing here stops a
            // method from having both set.
            RequestAuthorize = declareMethod.IsDefined<ApiRequestAuthorizeAttribute>();
            NonAuthorize = declareMethod.IsDefined<ApiNonAuthorizeAttribute>();
        }

        /// <summary>
        /// 扩展服务
        /// </summary>
        public PropertyInfo External { get; private set; }

        /// <summary>
        /// 构建方法操作
        /// </summary>
        /// <param name="external">扩展服务属性</param>
        /// <param name="declareMethod">声明方法</param>
        protected void CreateBy(PropertyInfo external, MethodInfo declareMethod)
        {
            // Runs the plain reading first and then prefixes the name it produced; e.g. property
            // Orders and method name List give "Orders_List".
            CreateBy(declareMethod);
            Name = $"{external.Name}_{Name}";
            External = external;
        }

        /// <summary>
        /// 含有文件参数
        /// </summary>
        /// <returns></returns>
        public bool HasFileParameter()
        {
            // Every branch of CreateBy sets DeclareMethod, so it is available here for instances
            // built from a MethodInfo.
            ParameterInfo[] parameters = DeclareMethod.GetParameters();

            foreach (ParameterInfo parameter in parameters)
            {
                // Only exact types count: a single ApiPostedFile or an array of them; e.g. a List
                // of ApiPostedFile or an ApiFile parameter does not make this true.
                if (parameter.ParameterType == typeof(ApiPostedFile) || parameter.ParameterType == typeof(ApiPostedFile[]))
                {
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(112010001), this.Name);
        }
    }
}
