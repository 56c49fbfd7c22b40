namespace Push.Data.Query
{
    ///<summary>
    /// SQL格式化
    ///</summary>
    public interface ISqlFormatter
    {
        ///<summary>
        /// 表对象转化为字符串
        ///</summary>
        string TableFormat(string table);

        ///<summary>
        /// 列对象转化为字符串
        ///</summary>
        string IdFormat(string name);

        ///<summary>
        /// 参数对象转化为字符串
        ///</summary>
        string ParameterFormat(string name);

        ///<summary>
        /// 值对象转化为字符串
        ///</summary>
        string ValueFormat(object value);

        ///<summary>
        /// 用括号包含多个SQL子语句，拼装成一个SQL语句
        ///</summary>
        string Parentheses(params string[] multiSqls);

        ///<summary>
        /// 用空格拼装多个SQL子语句，拼装成一个SQL语句
        ///</summary>
        string Concat(params string[] multiSqls);

        ///<summary>
        /// 去掉前后空格，拆分成两个SQL语句
        ///</summary>
        string SpaceLR(string sql);

        ///<summary>
        /// 缩进
        ///</summary>
        int Indent { get; set; }

        ///<summary>
        /// 表已重命名Flag
        ///</summary>
        bool TableRenamed { get; set; }

        ///<summary>
        /// 参数化Flag
        ///</summary>
        bool Parameterized { get; set; }

        ///<summary>
        /// 忽略无效的
        ///</summary>
        bool IgnoreInvalid { get; set; }

        ///<summary>
        /// 关键字格式器
        ///</summary>
        ISqlKeysFormatter KeysFormatter { get;}

        ///<summary>
        /// 表达式转化为SQL语句
        ///</summary>
        string Keys(object sqlKey);

        ///<summary>
        /// 表达式转化为SQL语句（左边加空格）
        ///</summary>
        string KeysSpaceL(object sqlKey);

        ///<summary>
        /// 表达式转化为SQL语句（右边边加空格）
        ///</summary>
        string KeysSpaceR(object sqlKey);

        ///<summary>
        /// 表达式转化为SQL语句（左右两边边加空格）
        ///</summary>
        string KeysSpaceLR(object sqlKey);

        ///<summary>
        /// 分隔符
        ///</summary>
        ISqlSeparator Separator { get;}

        ///<summary>
        /// 命名
        ///</summary>
        ISqlNaming Naming { get;}

        ///<summary>
        /// 查询
        ///</summary>
        ISqlQueryFormatter Query { get;}

        ///<summary>
        /// 扩充
        ///</summary>
        SqlAdditional Additional { get;}

        ///<summary>
        /// 字符串连接
        ///</summary>
        string StrConcat(string sqlValue1, string sqlValue2);

        ///<summary>
        /// 类型转化为字符串
        ///</summary>
        string ToTypeSql(DbParameterCollection parameters, SqlType type);

        ///<summary>
        /// 值转化为字符串
        ///</summary>
        string ToValueSql(DbParameterCollection parameters, object value);

        ///<summary>
        /// SQL函数转化为字符串
        ///</summary>
        /// <param name="parameters">参数</param>
        /// <param name="func">函数</param>
        /// <param name="funcParams">形参</param>
        string ToFunctionSql(DbParameterCollection parameters, SqlKeys.Functions func, params object[] funcParams);

        /// <summary>
        /// 动态表函数转化为字符串
        /// </summary>
        /// <param name="parameters">参数</param>
        /// <param name="funcName">函数名</param>
        /// <param name="funcParams">形参</param>
        string ToTableFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams);

        /// <summary>
        /// 动态值函数转化为字符串
        /// </summary>
        /// <param name="parameters">参数</param>
        /// <param name="funcName">函数名</param>
        /// <param name="funcParams">形参</param>
        string ToValueFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams);

        ///<summary>
        /// SQL统计函数转化为字符串
        ///</summary>
        /// <param name="parameters">参数</param>
        /// <param name="func">函数</param>
        /// <param name="distinct">是否去重复</param>
        /// <param name="funcParams">实参</param>
        string ToAggregateSql(DbParameterCollection parameters, SqlKeys.Functions func, SqlKeys.Distinct distinct, params object[] funcParams);

        ///<summary>
        /// 选取行数转化为字符串
        ///</summary>
        string ToTopSql(DbParameterCollection parameters, object topValue, bool percent);
    }
}
