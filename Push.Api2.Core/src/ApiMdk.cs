/*
 * Carries an object type and a document subtype in one X-PushApi-Mdk header. Write and
 * HeaderEncode pack both numbers into a value collection encoded with the request's encoding, and
 * Read decodes them back. A request without the header leaves both numbers at -1, which IsValid
 * rejects. Repair lets server code set or replace the header on an incoming request with the given
 * numbers.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 单码
    /// </summary>
    [Serializable]
    public class ApiMdk : IApiRequestData
    {
        /// <summary>
        /// 单码类型
        /// </summary>
        public int ObjType { get; private set; }

        /// <summary>
        /// 单码子类型
        /// </summary>
        public int DocKind { get; private set; }

        /// <summary>
        /// 合法性
        /// </summary>
        public bool IsValid
        {
            get
            {
                // ObjType must be positive, while DocKind may be zero; e.g. (3, 0) is valid, but
                // the (-1, -1) left by a missing header is not.
                return ObjType > 0 && DocKind >= 0;
            }
        }

        /// <summary>
        /// 构建Http头
        /// </summary>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public string HeaderEncode(Encoding encoding)
        {
            ApiValueCollection values = new ApiValueCollection
            {
                { "ObjType", ObjType.ToString() },
                { "DocKind", DocKind.ToString() }
            };

            return ApiUtils.HeaderEncode(values, encoding);
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            string mdk = request.Headers.Get("X-PushApi-Mdk");
            if (!mdk.IsEmpty())
            {
                ApiValueCollection values = ApiUtils.HeaderDecode(mdk, request.Encoding);
                // int.Parse throws if either key is missing or holds a non-numeric value, so a
                // malformed header fails here instead of producing -1.
                ObjType = int.Parse(values.Get("ObjType"));
                DocKind = int.Parse(values.Get("DocKind"));
            }
            else
            {
                // -1 marks an absent header, and IsValid returns false for it.
                ObjType = -1;
                DocKind = -1;
            }
        }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            request.Headers.Add("X-PushApi-Mdk", HeaderEncode(request.Encoding));
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiMdk CreateBy(IApiRequest request)
        {
            ApiMdk mdk = new ApiMdk();

            mdk.Read(request);

            return mdk;
        }

        /// <summary>
        /// 通过Request来构建或改变状态
        /// </summary>
        /// <param name="request">Http请求</param>
        /// <param name="objType">对象类型</param>
        /// <param name="docKind">单据类型</param>
        public static void Repair(IApiRequest request, int objType, int docKind)
        {
            // When the header is already present, it is replaced through the indexer instead of
            // being added again.
            if ("X-PushApi-Mdk".NotIn(request.Headers.AllKeys))
            {
                ApiMdk mdk = new ApiMdk();

                mdk.ObjType = objType;
                mdk.DocKind = docKind;
                request.Headers.Add("X-PushApi-Mdk", mdk.HeaderEncode(request.Encoding));
            }
            else
            {
                // Parsing the existing header first means a malformed one throws here, even though
                // both fields are overwritten next.
                ApiMdk mdk = CreateBy(request);

                mdk.ObjType = objType;
                mdk.DocKind = docKind;
                request.Headers["X-PushApi-Mdk"] = mdk.HeaderEncode(request.Encoding);
            }
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Mdk: {");
            sb.AppendLine($"    ObjType: {ObjType}");
            sb.AppendLine($"    DocKind: {DocKind}");
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
