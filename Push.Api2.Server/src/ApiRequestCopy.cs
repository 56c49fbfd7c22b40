using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiRequestCopy
    {
        /// <summary>
        /// 提交路由的引用
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// 提交路由
        /// </summary>
        public ApiRoute Route { get; set; }

        /// <summary>
        /// 请求方法
        /// </summary>
        public ApiMethod Method { get; set; }

        /// <summary>
        /// 即提交的数据类型，常见application/json， charset=utf-8， text/html
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 请求数据的长度
        /// </summary>
        public int ContentLength { get; set; }

        /// <summary>
        /// 请求数据的原始数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 客户端的编码数据Encoding
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// 客户端所能接受的ContentType
        /// </summary>
        public string[] AcceptTypes { get; set; }

        /// <summary>
        /// 客户端标识，即客户端的浏览器类型
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// 客户端的主机名
        /// </summary>
        public string UserHostName { get; set; }

        /// <summary>
        /// 客户端的IP
        /// </summary>
        public string UserHostAddress { get; set; }

        /// <summary>
        /// 客户端提交的Cookie值
        /// </summary>
        public CookieCollection Cookies { get; set; }

        /// <summary>
        /// 客户端提交的Headers值     
        /// </summary>
        public NameValueCollection Headers { get; set; }

        /// <summary>
        /// 客户端提交的FORM值
        /// </summary>
        public NameValueCollection Form { get; set; }

        /// <summary>
        /// 客户端提交的Files值
        /// </summary>
        public ApiFileCollection Files { get; set; }
    }
}
