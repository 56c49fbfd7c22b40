using Newtonsoft.Json;
using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// A single scan rule. The nullable ints and versionNo carry NullValueHandling.Ignore, so they
    /// are left out when the object is serialized with null values and stay null on input when the
    /// key is missing or null. createTime and modifyTime are non-nullable DateTime, so a JSON null
    /// for either of them fails to deserialize, and an absent key leaves DateTime.MinValue. The
    /// flags used and status are strings, so comparisons with them are text comparisons.
    /// </summary>
    [Serializable]
    public class QueryScanRulesItemResponse
    {
        /// <summary>
        /// 规则代码
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 处理规则1
        /// </summary>
        public string firstRuleId { get; set; }
        /// <summary>
        /// 处理规则2
        /// </summary>
        public string secondRuleId { get; set; }
        /// <summary>
        /// 加密方式
        /// </summary>
        public string encryptId { get; set; }
        /// <summary>
        /// 前缀
        /// </summary>
        public string prefix { get; set; }
        /// <summary>
        /// 后缀
        /// </summary>
        public string postfix { get; set; }
        /// <summary>
        /// 分隔符
        /// </summary>
        public string separativeSign { get; set; }
        /// <summary>
        /// 段落数
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? paragraphNum { get; set; }
        /// <summary>
        /// 扫描长度
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? scanLength { get; set; }
        /// <summary>
        /// 正则表达式
        /// </summary>
        public string regularExpression { get; set; }
        /// <summary>
        /// 运单区分方式
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? charType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 归属系统		
        /// </summary>
        public string syscode { get; set; }
        /// <summary>
        /// 归属系统中文名		
        /// </summary>
        public string showSystem { get; set; }

        /// <summary>
        /// 启用状态		
        /// </summary>
        public string used { get; set; }

        /// <summary>
        /// 当前状态中文名		
        /// </summary>
        public string showStatus { get; set; }
        /// <summary>
        /// 处理规则1名称			
        /// </summary>
        public string firstRuleName { get; set; }
        /// <summary>
        /// 处理规则2名称		
        /// </summary>
        public string secondRuleName { get; set; }
        /// <summary>
        /// 加密方式名称		
        /// </summary>
        public string encryptName { get; set; }
        /// <summary>
        /// 启用状态中文名		
        /// </summary>
        public string showUsed { get; set; }
        /// <summary>
        /// 代码		
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 名称		
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 代码和名称		
        /// </summary>
        public string codeAndName { get; set; }
        /// <summary>
        /// 英文名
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
        public Int64? versionNo { get; set; }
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
        /// 修改时间		
        /// </summary>
        public DateTime modifyTime { get; set; }
        /// <summary>
        /// 创建分拣员		
        /// </summary>
        public string createUserCode { get; set; }
        /// <summary>
        /// 修改分拣员		
        /// </summary>
        public string modifyUserCode { get; set; }
        /// <summary>
        /// 创建网点		
        /// </summary>
        public string createOrgCode { get; set; }
        /// <summary>
        /// 修改网点		
        /// </summary>
        public string modifyOrgCode { get; set; }
    }
}
