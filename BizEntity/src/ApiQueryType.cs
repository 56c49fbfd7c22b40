/*
 * Names the codes for base-data queries as const strings, so each value is copied into calling
 * code when it is compiled and a change needs callers rebuilt.
 */
namespace BizEntity
{
    /// <summary>
    /// 基础数据查询编码
    /// </summary>
    public static class ApiQueryType
    {
        public const string strWayBillCode = "CODE0001";
        public const string strPackageCode = "CODE0002";
        public const string strCarCode = "CODE0004";
        public const string strTimeValidCode = "CODE0007";
        public const string strStationCode = "CODE0010";
        public const string strLineCode = "CODE0021";
        public const string strLineFrequencyCode = "CODE0022";
        public const string strOperationFrequencyCode = "CODE0026";
        public const string strAcceptTypeCode = "CODE0049";
        /// <summary>
        /// The values are distinct but are not listed in numeric order.
        /// </summary>
        public const string strSinatureCode = "CODE0020";
        public const string strCarInfoCode = "CODE0018";
        public const string strOperationAreaCode = "CODE0031";
    }
}
