/*
 * Response under construction for one call, starting as UTF-8 and application/json with a fresh
 * status and result and empty headers and cookies. Extra response data objects are stored one per
 * runtime type: AddData refuses a second object of a type, while SetData replaces it. DataFlush
 * asks each stored object to write itself into this response, which ApiContext does after
 * successful processing. Debug renders encoding, content type, status, headers and cookies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 输出接口
    /// </summary>
    public class ApiResponse : IApiResponse
    {
        #region Variable

        /// <summary>
        /// Keyed by each data object's exact runtime type, so a derived type and its base type are
        /// separate entries.
        /// </summary>
        private Hashtable hashData;

        #endregion

        #region Construction

        public ApiResponse()
        {
            this.Encoding = Encoding.UTF8;
            this.ContentType = "application/json";
            this.Status = new ApiStatus();
            this.Result = new ApiResult();
            this.Headers = new NameValueCollection();
            this.Cookies = new CookieCollection();

            this.hashData = new Hashtable();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 响应时使用的编码，包括文件名
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// 返回给客户端的MIME类型
        /// </summary>
        public string ContentType { get; set; }
                
        /// <summary>
        /// 响应状态
        /// </summary>
        public ApiStatus Status { get; }

        /// <summary>
        /// 响应结果
        /// </summary>
        public ApiResult Result { get; }

        /// <summary>
        /// 指定的响应头
        /// </summary>
        public NameValueCollection Headers { get; }

        /// <summary>
        /// 响应给客户端的Cookie的集合       
        /// </summary>
        public CookieCollection Cookies { get; }

        #endregion

        #region Method

        /// <summary>
        /// 添加附加数据，同时避免重复添加
        /// </summary>
        /// <param name="data">附加数据</param>
        public void AddData(IApiResponseData data)
        {
            Type dataType = data.GetType();
            // A second object of the same type is rejected with WarnException code 1130001 rather
            // than replacing the first; a null argument fails at GetType with a
            // NullReferenceException.
            if(this.hashData.ContainsKey(dataType)) throw new WarnException(1130001, string.Format(R.G(113001001, ""), data.GetType().Name));
            this.hashData.Add(dataType, data);
        }
        
        /// <summary>
        /// 设置附加数据，如果存在则会覆盖
        /// </summary>
        /// <param name="data">附加数据</param>
        public void SetData(IApiResponseData data)
        {
            Type dataType = data.GetType();
            // Replaces any object of the same runtime type, or adds the object when there is none.
            if(this.hashData.ContainsKey(dataType)) 
            {
                this.hashData[dataType] = data;
            }
            else
            {
                this.hashData.Add(dataType, data);
            }
        }

        /// <summary>
        /// 获取所有附加数据
        /// </summary>
        /// <returns>附加数据集</returns>
        public IApiResponseData[] GetData()
        {
            // Returns a new array, so an object that adds data while DataFlush runs does not
            // disturb the loop; data added that way is not flushed in the same pass.
            List<IApiResponseData> responseDatas = new List<IApiResponseData>();
            // Hashtable values come out in no guaranteed order, so flush order does not follow the
            // order in which data was added.
            foreach(object data in this.hashData.Values)
            {
                responseDatas.Add(data as IApiResponseData);
            }

            return responseDatas.ToArray();
        }

        /// <summary>
        /// 将所有附加数据写入响应
        /// </summary>
        public void DataFlush()
        {
            IApiResponseData[] responseDatas = GetData();
            foreach (IApiResponseData data in responseDatas)
            {
                data.Write(this);
            }
        }

        /// <summary>
        /// 生成Debug字符串
        /// </summary>
        /// <returns>Debug字符串</returns>
        public string Debug()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine("Response: {");
            // Encoding must not be null here, since its EncodingName is read; the constructor's
            // UTF-8 default holds unless a caller replaces it.
            strBuilder.AppendLine("    Encoding: " + this.Encoding.EncodingName);
            strBuilder.AppendLine("    ContentType: " + this.ContentType);

            strBuilder.AppendLine("    Status: {");
            strBuilder.AppendLine(string.Format("        HttpCode: {0}", (int)this.Status.HttpCode));
            strBuilder.AppendLine("        HttpDescription: " + this.Status.HttpDescription);
            strBuilder.AppendLine("    }");

            strBuilder.AppendLine("    Headers: {");
            foreach (string key in this.Headers.Keys)
            {
                strBuilder.AppendLine("        " + key + ": " + this.Headers[key]);
            }
            strBuilder.AppendLine("    }");

            strBuilder.AppendLine("    Cookies: {");
            foreach (Cookie cookie in this.Cookies)
            {
                strBuilder.AppendLine("       " + cookie.Name + ": " + cookie.Value);
            }
            strBuilder.AppendLine("    }");

            strBuilder.AppendLine("}");

            return strBuilder.ToString();
        }

        #endregion
    }
}
