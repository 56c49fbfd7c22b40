namespace Push.Data.Query
{
    ///<summary>
    /// 分隔符
    ///</summary>
    public interface ISqlSeparator
    {
        /// <summary>
        /// 基本元素分隔
        /// </summary>
        string Element { get; }

        /// <summary>
        /// 空格
        /// </summary>
        string Space { get; }

        /// <summary>
        /// 表列分隔
        /// </summary>
        string Table_Column { get; }

        /// <summary>
        /// 表别名
        /// </summary>
        string Table_Alias { get; }

        /// <summary>
        /// 列别名
        /// </summary>
        string Column_Alias { get; }

        /// <summary>
        /// 缩进
        /// </summary>
        string Indent { get; }

        /// <summary>
        /// 新行
        /// </summary>
        string NewLine { get; }
    }
}
