using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Generic table query. condition is a raw "column operator value AND ..." string built by the
    /// caller, and columns and sort lists are comma-separated text.
    /// </summary>
    public class BaseDataQueryRequest
    {
        /// <summary>
        /// 库类型
        /// </summary>
        public string dbType { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string tableName { get; set; }
        /// <summary>
        /// 条件：column opertor value AND column opertor value
        /// </summary>
        public string condition { get; set; }
        /// <summary>
        /// 排序列，逗号分隔
        /// </summary>
        public string descs { get; set; }
        /// <summary>
        /// 升序列，逗号分隔
        /// </summary>
        public string ascs { get; set; }
        /// <summary>
        /// 查询目录
        /// </summary>
        public string current { get; set; }
        /// <summary>
        /// 查询条数
        /// </summary>
        public string size { get; set; }
        /// <summary>
        /// 列信息标准格式：{列名,列类型}
        /// </summary>
        public string columns { get; set; }
    }

    /// <summary>
    /// busiData is object because its shape depends on the table queried, so callers must convert
    /// it themselves. Counts and paging fields come back as strings.
    /// </summary>
    public class BaseDataQueryResponse
    {
        /// <summary>
        /// 业务数据: 查表返回List<Map<String, Object>>
        /// </summary>
        public Object busiData { get; set; }
        /// <summary>
        /// 符合条件的记录总数
        /// </summary>
        public string total { get; set; }
        /// <summary>
        /// 当前查询条数
        /// </summary>
        public string size { get; set; }
        /// <summary>
        /// 当前查询目录
        /// </summary>
        public string current { get; set; }
        /// <summary>
        /// 总页数
        /// </summary>
        public string pages { get; set; }
    }
}
