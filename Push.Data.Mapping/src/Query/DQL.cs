namespace Push.Data.Query
{
    /// <summary>
    /// 数据查询语言基类
    /// </summary>
    public static class DQL
    {
        #region ---------------算术运算符--------------
        /// <summary>
        /// 正
        /// </summary>
        public static UnaryColumn Plus(object value) { return new UnaryColumn(value, UnaryOperator.Plus); }

        /// <summary>
        /// 负
        /// </summary>
        public static UnaryColumn Minus(object value) { return new UnaryColumn(value, UnaryOperator.Minus); }

        /// <summary>
        /// 加
        /// </summary>
        public static BinaryColumn Plus(object value1, object value2) { return new BinaryColumn(value1, value2, BinaryOperator.Plus); }

        /// <summary>
        /// 减
        /// </summary>
        public static BinaryColumn Minus(object value1, object value2) { return new BinaryColumn(value1, value2, BinaryOperator.Minus); }

        /// <summary>
        /// 除
        /// </summary>
        public static BinaryColumn Div(object value1, object value2) { return new BinaryColumn(value1, value2, BinaryOperator.Divide); }

        /// <summary>
        /// 乘
        /// </summary>
        public static BinaryColumn Mul(object value1, object value2) { return new BinaryColumn(value1, value2, BinaryOperator.Multiply); }

        /// <summary>
        /// 模数
        /// </summary>
        public static BinaryColumn Mod(object value1, object value2) { return new BinaryColumn(value1, value2, BinaryOperator.Modulus); }

        #endregion

        #region ---------------CASE查询--------------
        /// <summary>
        /// CASE 查询
        /// </summary>
        public static Case Case()
        { return new Case(); }
        /// <summary>
        /// [CASE value] 查询
        /// </summary>
        /// <param name="value">case value</param>
        public static VCase Case(object value)
        { return new VCase(value); }
        #endregion
                
        #region ---------------二元条件--------------
        /// <summary>
        /// =
        /// </summary>
        public static BinaryCriterion Eq(object value1, object value2)
        {
            return new BinaryCriterion(value1, value2, BinaryCompare.Equal);
        }

        /// <summary>
        /// &lt;&gt;
        /// </summary>
        public static BinaryCriterion NotEq(object value1, object value2)
        {
            return new BinaryCriterion(value1, value2, BinaryCompare.NotEqual);
        }

        /// <summary>
        /// &gt;
        /// </summary>
        public static BinaryCriterion Gt(object value1, object value2)
        {
            return new BinaryCriterion(value1, value2, BinaryCompare.Greater);
        }

        /// <summary>
        /// &gt;=
        /// </summary>
        public static BinaryCriterion Ge(object value1, object value2)
        {
            return new BinaryCriterion(value1, value2, BinaryCompare.GreaterEqual);
        }

        /// <summary>
        /// &lt;
        /// </summary>
        public static BinaryCriterion Lt(object value1, object value2)
        {
            return new BinaryCriterion(value1, value2, BinaryCompare.Less);
        }

        /// <summary>
        /// &lt;=
        /// </summary>
        public static BinaryCriterion Le(object value1, object value2)
        {
            return new BinaryCriterion(value1, value2, BinaryCompare.LessEqual);
        }
        #endregion

        #region ---------------IN条件--------------
        /// <summary>
        /// IN条件
        /// <para>keys: IN (keyValues)</para>
        /// </summary>
        /// <param name="value">必选值</param>
        /// <param name="inValues">IN结果集</param>
        public static InCriterion In(object value, params object[] inValues)
        {
            return new InCriterion(SqlKeys.Not.Undefined, value, inValues);
        }

        /// <summary>
        /// NOT IN条件
        /// <para>keys: NOT IN (keyValues)</para>
        /// </summary>
        /// <param name="value">必选值</param>
        /// <param name="inValues">IN结果集</param>
        public static InCriterion NotIn(object value, params object[] inValues)
        {
            return new InCriterion(SqlKeys.Not.Not, value, inValues);
        }

        /// <summary>
        /// IN条件
        /// </summary>
        /// <param name="value">必选值</param>
        /// <param name="query">子查询的IN结果集</param>
        public static InQueryCriterion In(object value, SelectQuery query)
        {
            return new InQueryCriterion(SqlKeys.Not.Undefined, value, query);
        }

        /// <summary>
        /// NOT IN条件
        /// </summary>
        /// <param name="value">必选值</param>
        /// <param name="query">子查询的IN结果集</param>
        public static InQueryCriterion NotIn(object value, SelectQuery query)
        {
            return new InQueryCriterion(SqlKeys.Not.Not, value, query);
        }
        #endregion

        #region ---------------EXISTS条件--------------
        /// <summary>
        /// EXISTS条件
        /// </summary>
        /// <param name="query">存在于子查询</param>
        public static ExistsCriterion Exists(SelectQuery query)
        {
            return new ExistsCriterion(SqlKeys.Not.Undefined, query);
        }

        /// <summary>
        /// NOT EXISTS条件
        /// </summary>
        /// <param name="query">不存在于子查询</param>
        public static ExistsCriterion NotExists(SelectQuery query)
        {
            return new ExistsCriterion(SqlKeys.Not.Not, query);
        }
        #endregion

        #region ---------------BETWEEN条件--------------
        /// <summary>
        /// value BETWEEN Begin AND End
        /// <para>keys: BETWEEN .. AND ..</para>
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="begin">值下限</param>
        /// <param name="end">值上限</param>
        public static BetweenCriterion Between(object value, object begin, object end)
        {
            return new BetweenCriterion(SqlKeys.Not.Undefined, value, begin, end);
        }

        /// <summary>
        /// value NOT BETWEEN Begin AND End
        /// <para>keys: NOT BETWEEN .. AND ..</para>
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="begin">值下限</param>
        /// <param name="end">值上限</param>
        public static BetweenCriterion NotBetween(object value, object begin, object end)
        {
            return new BetweenCriterion(SqlKeys.Not.Not, value, begin, end);
        }
        #endregion

        #region ---------------IS NULL条件--------------
        /// <summary>
        /// value IS NULL
        /// <para>keys: IS NULL</para>
        /// </summary>
        public static IsNullCriterion IsNull(object value)
        {
            return new IsNullCriterion(SqlKeys.Not.Undefined, value);
        }

        /// <summary>
        /// value IS NOT NULL
        /// <para>keys: IS NOT NULL</para>
        /// </summary>
        public static IsNullCriterion IsNotNull(object value, params object[] inValues)
        {
            return new IsNullCriterion(SqlKeys.Not.Not, value);
        }
        #endregion

        #region ---------------LIKE条件--------------
        /// <summary>
        /// value1 LIKE value2:Start + '%'
        /// <para>keys: LIKE</para>
        /// </summary>
        /// <param name="value1">
        /// value1，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        /// <param name="value2">
        /// value2，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        public static LikeCriterion Like(object value1, object value2)
        {
            return new LikeCriterion(SqlKeys.Not.Undefined, value1, value2, LikeMode.Start);
        }

        /// <summary>
        /// value1 LIKE value2
        /// <para>keys: LIKE</para>
        /// </summary>
        /// <param name="value1">
        /// value1，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        /// <param name="value2">
        /// value2，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        /// <param name="mode">mode</param>
        public static LikeCriterion Like(object value1, object value2, LikeMode mode)
        {
            return new LikeCriterion(SqlKeys.Not.Undefined, value1, value2, mode);
        }

        /// <summary>
        /// value1 LIKE value2:Start + '%'
        /// <para>keys: NOT LIKE</para>
        /// </summary>
        /// <param name="value1">
        /// value1，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        /// <param name="value2">
        /// value2，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        public static LikeCriterion NotLike(object value1, object value2)
        {
            return new LikeCriterion(SqlKeys.Not.Not, value1, value2, LikeMode.Start);
        }

        /// <summary>
        /// value1 LIKE value2
        /// <para>keys: NOT LIKE</para>
        /// </summary>
        /// <param name="value1">
        /// value1，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        /// <param name="value2">
        /// value2，支持字段名称、带{?}格式或者DbOwnerColumn等
        /// </param>
        /// <param name="mode">mode</param>
        public static LikeCriterion NotLike(object value1, object value2, LikeMode mode)
        {
            return new LikeCriterion(SqlKeys.Not.Not, value1, value2, mode);
        }
        #endregion

        #region ---------------连接符条件--------------
        /// <summary>
        /// AND 连接符
        /// </summary>
        public static JunctionCriterion And(params ICriterion[] criterias)
        {
            return new JunctionCriterion(SqlKeys.Junction.And, criterias);
        }

        /// <summary>
        /// OR 连接符
        /// </summary>
        public static JunctionCriterion Or(params ICriterion[] criterias)
        {
            return new JunctionCriterion(SqlKeys.Junction.Or, criterias);
        }

        /// <summary>
        /// NOT
        /// </summary>
        public static NotCriterion Not(ICriterion criterion)
        {
            return new NotCriterion(criterion);
        }
        #endregion
    }
}
