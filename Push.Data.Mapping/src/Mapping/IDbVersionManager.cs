using System.Collections.Generic;

namespace Push.Data.Mapping
{
    /// <summary>
    /// 数据表版本管理
    /// </summary>
    public interface IDbVersionManager
    {
        /// <summary> 
        /// 获取
        /// </summary>
        long GetVersion(string tableName);

        /// <summary>
        /// 增加
        /// </summary>
        void Increase(string tableName, long count);

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="hashVals">表名为Key, 增量为Value</param>
        void Increase(Dictionary<string, long> hashVals);
    }
}
