using System;
using System.Collections.Generic;

namespace NORRAREL.Automation.Model
{
    /// <summary>
    /// 大数核验数据
    /// </summary>
    [Serializable]
    public class BigNumnberModel
    {
        /// <summary>
        /// 单号范围
        /// </summary>
        public List<MaterialCompressModel> materialCompress { get; set; }

        /// <summary>
        /// 特殊单号规则
        /// </summary>
        public List<WaybillSpecialModel> waybillSpecial { get; set; }
    }

    /// <summary>
    /// 单号范围
    /// </summary>
    [Serializable]
    public class MaterialCompressModel
    {
        /// <summary>
        /// 起始单号
        /// </summary>
        public string startNo { get; set; }

        /// <summary>
        /// 结束单号
        /// </summary>
        public string endNo { get; set; }
    }

    /// <summary>
    /// 特殊单号规则
    /// </summary>
    [Serializable]
    public class WaybillSpecialModel
    {
        /// <summary>
        /// 前缀
        /// </summary>
        public string prefix { get; set; }

        /// <summary>
        /// 单号长度
        /// </summary>
        public int waybillLength { get; set; }
    }

    /// <summary>
    /// Flat range record with lowercase names. startpoint and destinationpoint are longs, so range
    /// bounds compare numerically here, while MaterialCompressModel keeps its bounds as strings.
    /// </summary>
    public class OrderNumModel
    {
        public int cateid { get; set; }

        public string headerflags { get; set; }

        public long startpoint { get; set; }

        public long destinationpoint { get; set; }

        public int codelength { get; set; }
    }
}
