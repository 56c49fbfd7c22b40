/*
 * Carries HTTP conditional-request state, an entity tag and a last-modified time, in both
 * directions. A server answers with Write(IApiResponse), which sets the Last-Modified and ETag
 * headers. A client keeps those values via CreateBy(IApiWebResponse) and later sends them back
 * with Write(IApiWebRequest) as If-Modified-Since and If-None-Match. The server reads them with
 * CreateBy(IApiRequest) to compare against its current version. Dates and tags are formatted and
 * parsed through ApiUtils.
 */
using System;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiETag : IApiRequestData, IApiResponseData
    {
        public ApiETag()
        {
            // DateTime.MinValue marks that no modification time is known, and Available treats it
            // as unset.
            this.LastModified = DateTime.MinValue;
        }

        /// <summary>
        /// 唯一版本标识
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        /// 服务端的最后修改时间
        /// </summary>
        public DateTime LastModified { get; set; }

        /// <summary>
        /// 该版本管理数据可用
        /// </summary>
        public bool Available
        {
            // True only when both a tag and a real time are known, e.g. a response that sent an
            // ETag but no Last-Modified yields false.
            get
            {
                return (!this.ETag.IsEmpty() && this.LastModified != DateTime.MinValue);
            }
        }

        #region IApiRequestData Members

        public void Write(IApiWebRequest request)
        {
            request.IfModifiedSince = this.LastModified;
            request.Headers.Add("If-None-Match", ApiUtils.FormatETag(this.ETag));
        }
        public void Read(IApiRequest request)
        {
            // Each header is applied only when present, so a missing one keeps the constructor
            // default or an earlier value.
            string value = request.Headers["If-Modified-Since"];
            if (!value.IsEmpty())
            {
                this.LastModified = ApiUtils.ParseDate(value);
            }
            string eTagValue = request.Headers["If-None-Match"];
            if (!eTagValue.IsEmpty())
            {
                this.ETag = ApiUtils.ParseETag(eTagValue);
            }
        }

        public static ApiETag CreateBy(IApiRequest request)
        {
            ApiETag eTag = new ApiETag();
            eTag.Read(request);
            return eTag;
        }

        public string Debug()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("ETag: {");
            sb.AppendLine("    ETag: " + this.ETag);
            sb.AppendLine("    LastModified: " + this.LastModified.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.AppendLine("}");
            return sb.ToString();
        }
        #endregion

        #region IApiResponseData Members

        public void Write(IApiResponse response)
        {
            response.Headers.Add("Last-Modified", ApiUtils.FormatDate(this.LastModified));
            response.Headers.Add("ETag", ApiUtils.FormatETag(this.ETag));
        }
        public void Read(IApiWebResponse response)
        {
            // Mirrors the request-side Read but takes the response validator headers Last-Modified
            // and ETag.
            string value = response.Headers["Last-Modified"];
            if (!value.IsEmpty())
            {
                this.LastModified = ApiUtils.ParseDate(value);
            }
            string eTagValue = response.Headers["ETag"];
            if (!eTagValue.IsEmpty())
            {
                this.ETag = ApiUtils.ParseETag(eTagValue);
            }
        }

        public static ApiETag CreateBy(IApiWebResponse response)
        {
            ApiETag eTag = new ApiETag();
            eTag.Read(response);
            return eTag;
        }
        #endregion
    }
}
