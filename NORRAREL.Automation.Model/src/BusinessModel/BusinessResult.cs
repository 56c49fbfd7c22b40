/*
 * Result envelopes: BusinessResultBase holds a code, a message and a success flag, and
 * BusinessResult<T> inherits them and adds a typed Data payload. NewCheckWantedResult is a
 * separate flat record, linked to neither.
 */
namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// T has no constraint, and Data stays at its default (null for reference types) until a caller
    /// sets it.
    /// </summary>
    public class BusinessResult<T> : BusinessResultBase
    {
        public T Data { get; set; }
    }

    public class BusinessResultBase
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 响应信息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// true:成功 false:失败
        /// </summary>
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Every field is a string, including the time and the flags, so no format is enforced here.
    /// </summary>
    public class NewCheckWantedResult
    {
        public string currentTime { get; set; }
        public string waybillNo { get; set; }
        public string uploadOptFlag { get; set; }
        public string uploadErrorFlag { get; set; }
        public string waybillType { get; set; }
        public string destOrgCode { get; set; }
        public string daTouBi { get; set; }

        public string returnFlag { get; set; }
    }

}
