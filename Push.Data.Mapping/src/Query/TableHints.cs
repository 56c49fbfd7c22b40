namespace Push.Data.Query
{
    /// <summary>
    /// SQL WITH表提示关键词
    /// </summary>
    public class TableHints
    {
        /// <summary>
        /// 语句级锁
        /// </summary>
        public const string NOLOCK = "NOLOCK";
        /// <summary>
        /// 允许脏读
        /// </summary>
        public const string READUNCOMMITTED = "READUNCOMMITTED";
        /// <summary>
        /// 如果存在UPDATE级共享锁，则不允许共享
        /// </summary>
        public const string UPDLOCK = "UPDLOCK";
        /// <summary>
        /// 避免不可重复读取现象
        /// </summary>
        public const string REPEATABLEREAD = "REPEATABLEREAD";
        /// <summary>
        /// 串行，避免不可重复读取现象
        /// </summary>
        public const string SERIALIZABLE = "SERIALIZABLE";
        /// <summary>
        /// 同 READCOMMITTEDLOCK
        /// </summary>
        public const string READCOMMITTED = "READCOMMITTED";
        /// <summary>
        /// 锁定整张数据库表
        /// </summary>
        public const string TABLOCK = "TABLOCK";
        /// <summary>
        /// 对整个表加排他锁，并保持到整个事务
        /// </summary>
        public const string TABLOCKX = "TABLOCKX";
        /// <summary>
        /// 锁定数据库页
        /// </summary>
        public const string PAGLOCK = "PAGLOCK";
        /// <summary>
        /// 锁定数据库行
        /// </summary>
        public const string ROWLOCK = "ROWLOCK";
        /// <summary>
        /// 立即返回数据库，不等待锁来处理
        /// </summary>
        public const string NOWAIT = "NOWAIT";
        /// <summary>
        /// 跳过加锁行
        /// </summary>
        public const string READPAST = "READPAST";
        /// <summary>
        ///  强制事务中使用排他锁至事务结束(提交或回滚)
        /// </summary>
        public const string XLOCK = "XLOCK";
        /// <summary>
        /// 不会发现其他用户对记录做了修改
        /// </summary>
        public const string SNAPSHOT = "SNAPSHOT";
        /// <summary>
        /// 不在视图索引中查找数据，如果基本表中没有该视图的索引，则在索引视图中展开视图定义
        /// </summary>
        public const string NOEXPAND = "NOEXPAND";
        /// <summary>
        /// 强制走索引查询
        /// </summary>
        public const string FORCESEEK = "FORCESEEK";
        /// <summary>
        /// 强制走分区等
        /// </summary>
        public const string FORCESCAN = "FORCESCAN";
        /// <summary>
        /// 同 READCOMMITTED
        /// </summary>
        public const string READCOMMITTEDLOCK = "READCOMMITTEDLOCK";
        /// <summary>
        /// 同 SERIALIZABLE
        /// </summary>
        public const string HOLDLOCK = "HOLDLOCK";
    }
}
