namespace Push.Diagnostics
{
    /// <summary>
    /// 数据服务的错误号（WarnException的错误号）
    /// </summary>
    public enum EnumError
    {
        /// <summary>
        /// 表中不存在该列
        /// </summary>
        NotExistDbColumn = 1080002,

        /// <summary>
        /// 表中不存在该关系
        /// </summary>
        NotExistRelation = 1080003,

        /// <summary>
        /// 主键不完整
        /// </summary>
        PrimaryKeyNotFull = 1080004,

        /// <summary>
        /// 主键不匹配
        /// </summary>
        PrimaryKeyNotMatch = 1080005
    }

    /// <summary>
    /// 数据服务的提示文字（R.G的资源号）
    /// </summary>
    public enum EnumGlossay
    {
        /// <summary>
        /// 表中不存在该列
        /// </summary>
        TableColumnNotExist = 108002001,

        /// <summary>
        /// 表中不存在该关系
        /// </summary>
        TableRelationNotExist = 108003001,

        /// <summary>
        /// 主键不完整
        /// </summary>
        PrimaryKeyNotFull = 108005001,

        /// <summary>
        /// 主键不匹配
        /// </summary>
        PrimaryKeyNotMatch = 108007001,

        /// <summary>
        /// 集合插入失败
        /// </summary>
        CollectionInsertFaild = 108009001,

        /// <summary>
        /// 存储删除失败
        /// </summary>
        StoreDeleteFaild = 108010001
    }
}
