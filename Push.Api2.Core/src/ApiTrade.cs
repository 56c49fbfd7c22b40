/*
 * Carries a trade object, an operation and an ID in one encoded X-PushApi-Trade header. Write
 * packs the three strings into a value collection with the request's encoding and adds the header.
 * Read decodes the header back, and CreateBy wraps Read for server code. A request without the
 * header gives null for all three.
 */
using System;
using System.Text;

namespace Push.Api2.Core
{
    /// <summary>
    /// 交易
    /// </summary>
    [Serializable]
    public class ApiTrade : IApiRequestData
    {
        /// <summary>
        /// 交易对象
        /// </summary>
        public string TradeObj { get; set; }

        /// <summary>
        /// 交易操作
        /// </summary>
        public string TradeOp { get; set; }

        /// <summary>
        /// 交易ID
        /// </summary>
        public string TradeID { get; set; }

        /// <summary>
        /// 写入请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Write(IApiWebRequest request)
        {
            // All three keys are added whether they are set or not; how null values come out is up
            // to ApiUtils.HeaderEncode.
            ApiValueCollection values = new ApiValueCollection();
            values.Add("TradeObj", this.TradeObj);
            values.Add("TradeOp", this.TradeOp);
            values.Add("TradeID", this.TradeID);

            string value = ApiUtils.HeaderEncode(values, request.Encoding);
            
            request.Headers.Add("X-PushApi-Trade", value);
        }

        /// <summary>
        /// 读取请求
        /// </summary>
        /// <param name="request">请求</param>
        public void Read(IApiRequest request)
        {
            string value = request.Headers.Get("X-PushApi-Trade");
            // An empty header is treated the same as a missing one.
            if (!value.IsEmpty())
            {
                ApiValueCollection values = ApiUtils.HeaderDecode(value, request.Encoding);

                // Each key is read separately, so a key missing from the decoded header affects
                // only its own property while the others still load.
                this.TradeObj = values.Get("TradeObj");
                this.TradeOp = values.Get("TradeOp");
                this.TradeID = values.Get("TradeID");
            }
            else
            {
                this.TradeObj = null;
                this.TradeOp = null;
                this.TradeID = null;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public static ApiTrade CreateBy(IApiRequest request)
        {
            ApiTrade trade = new ApiTrade();

            trade.Read(request);

            return trade;
        }

        /// <summary>
        /// 令牌调试
        /// </summary>
        /// <returns></returns>
        public string Debug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Trade: {");
            sb.AppendLine("    TradeObj: " + this.TradeObj);
            sb.AppendLine("    TradeOp: " + this.TradeOp);
            sb.AppendLine("    TradeID: " + this.TradeID);
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
