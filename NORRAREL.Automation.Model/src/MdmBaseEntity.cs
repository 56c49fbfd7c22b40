using Newtonsoft.Json;
using System;

namespace NORRAREL.Automation.Model
{
    /// <summary>
    /// Shared master-data fields, inherited by ScanRuleThird. Only versionNo is left out of the
    /// JSON when null. createTime and modifyTime are non-nullable DateTime values, so they
    /// serialize as DateTime.MinValue when they were never set.
    /// </summary>
    public class MdmBaseEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 编码+名称
        /// </summary>
        public string codeAndName { get; set; }

        /// <summary>
        /// 英文名称
        /// </summary>
        public string englishName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? versionNo { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 状态名称
        /// </summary>
        public string statusName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime modifyTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUserCode { get; set; }

        /// <summary>
        /// 编辑人
        /// </summary>
        public string modifyUserCode { get; set; }

        /// <summary>
        /// 创建人部门
        /// </summary>
        public string createOrgCode { get; set; }

        /// <summary>
        /// 编辑人部门
        /// </summary>
        public string modifyOrgCode { get; set; }

    }
}
