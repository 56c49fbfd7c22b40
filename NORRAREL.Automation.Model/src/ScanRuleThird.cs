using Newtonsoft.Json;
using System;

namespace NORRAREL.Automation.Model
{
    /// <summary>
    /// 扫描规则表-子页实体类(3级扫描规则)
    /// </summary>
    [Serializable]
    public class ScanRuleThird : MdmBaseEntity
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 一级规则ID
        /// </summary>
        public string firstRuleId { get; set; }

        /// <summary>
        /// 二级规则ID
        /// </summary>
        public string secondRuleId { get; set; }

        /// <summary>
        /// 加密规则编码
        /// </summary>
        public string encryptId { get; set; }

        /// <summary>
        /// 固定前缀
        /// </summary>
        public string prefix { get; set; }

        /// <summary>
        /// 固定后缀
        /// </summary>
        public string postfix { get; set; }

        /// <summary>
        /// 分隔符
        /// </summary>
        public string separativeSign { get; set; }

        /// <summary>
        /// 分段数
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? paragraphNum { get; set; }

        /// <summary>
        /// 扫描长度
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? scanLength { get; set; }

        /// <summary>
        /// 规则正则表达式
        /// </summary>
        public string regularExpression { get; set; }

        /// <summary>
        /// 字符类型
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? charType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 所属系统
        /// </summary>
        public string syscode { get; set; }

        /// <summary>
        /// 所属系统【展示界面用】
        /// </summary>
        public string showSystem { get; set; }

        /// <summary>
        /// 是否在通用规则界面使用
        /// </summary>
        public string used { get; set; }

        /// <summary>
        /// 使用状态【展示界面用】
        /// </summary>
        public string showStatus { get; set; }

        /// <summary>
        /// 一级规则【展示界面用】
        /// </summary>
        public string firstRuleName { get; set; }

        /// <summary>
        /// 二级规则【展示界面用】
        /// </summary>
        public string secondRuleName { get; set; }

        /// <summary>
        /// 加密规则【展示界面用】
        /// </summary>
        public string encryptName { get; set; }

        /// <summary>
        /// 是否在通用规则界面使用【展示界面用】
        /// </summary>
        public string showUsed { get; set; }
    }

    /// <summary>
    /// 警示音播放音频文件位置
    /// </summary>
    public class WarningToneVoice
    {
        /// <summary>
        /// 语音文件位置
        /// </summary>
        public string VoiceLocation { get; set; }
    }

}
