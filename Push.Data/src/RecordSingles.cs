/*
 * Holds at most one record per record type, keyed by type, with a null-aware Set and a plain Get.
 */
using System;

namespace Push.Data
{
    /// <summary>
    /// 用于单项数据集合（Info 对象）的集合
    /// </summary>
    [Serializable]
    public class RecordSingles : RecordCollections
    {
        #region 构造函数

        /// <summary>
        /// 创建一个新的对象
        /// </summary>        
        public RecordSingles()
        {
        }

        //从序列化恢复对象的构造函数
        protected RecordSingles(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Replaces the empty dictionary from the implicit base constructor with the
            // deserialized one.
            this.hashDatas = BuildDatas(info);
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 向集合中添加一条数据
        /// </summary>
        public void Add(Type infoType, object info)
        {
            //不重复添加
            if (!Contains(infoType))
            {
                // An existing entry is overwritten; unlike Set, a null info is stored rather than
                // removing the entry.
                hashDatas.Add(infoType, info);
            }
            else hashDatas[infoType] = info;
        }

        /// <summary>
        /// 向集合中添加一条数据
        /// </summary>
        public void Set<TInfo>(TInfo info) where TInfo : RecordInfo
        {
            // Keyed by the static type argument, so a derived record passed as its base type is
            // filed under the base type.
            Type type = typeof(TInfo);

            //非空则添加或替代，空则删除
            if (info != null)
            {
                if (!Contains(type))
                {
                    hashDatas.Add(type, info);
                }
                else hashDatas[type] = info;
            }
            else
            {
                if (Contains(type))
                    hashDatas.Remove(type);
            }
        }

        /// <summary>
        /// 获取某一条数据
        /// </summary>
        public TInfo Get<TInfo>() where TInfo : RecordInfo
        {
            Type type = typeof(TInfo);

            if (Contains(type))
            {
                // Absent types give null; no record is created on demand, unlike in
                // RecordMultiples.Get.
                return (TInfo)hashDatas[type];
            }
            else
                return null;
        }
        #endregion
    }
}
