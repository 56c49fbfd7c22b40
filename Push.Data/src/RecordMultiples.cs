/*
 * Holds one record table per record type, stored and fetched by the type of its records, and
 * creates missing tables on demand.
 */
using System;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 用于多项数据（RecordTable 数组）的集合
    /// </summary>
    [Serializable]
    public class RecordMultiples : RecordCollections
    {
        #region 构造函数

        /// <summary>
        /// 创建一个新的对象
        /// </summary>        
        public RecordMultiples()
        {
        }

        //从序列化恢复对象的构造函数
        protected RecordMultiples(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The implicit base constructor has already made an empty dictionary, which is
            // replaced by the deserialized one.
            this.hashDatas = BuildDatas(info);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 向集合中添加一条数据 ArrayData
        /// </summary>
        public void Add(Type infoType, object recordTable)
        {
            //不重复添加
            if (!Contains(infoType))
            {
                // Both branches store the table, so the last call for a type wins; nothing checks
                // that the table matches infoType.
                hashDatas.Add(infoType, recordTable);
            }
            else hashDatas[infoType] = recordTable;
        }

        /// <summary>
        /// 向集合中添加一条数据 ArrayData
        /// </summary>
        public void Set<TInfo>(RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            // Keyed by the generic argument, not by the table's runtime type.
            Type type = typeof(TInfo);

            //不重复添加
            if (!Contains(type))
            {
                hashDatas.Add(type, recordTable);
            }
            else hashDatas[type] = recordTable;
        }

        /// <summary>
        /// 获取某一条数据
        /// </summary>
        public RecordTable<TInfo> Get<TInfo>() where TInfo : RecordInfo
        {
            Type type = typeof(TInfo);

            if (Contains(type))
            {
                // The cast throws InvalidCastException if Add stored something other than
                // RecordTable<TInfo> for this type.
                return (RecordTable<TInfo>)hashDatas[type];
            }
            else
            {
                // A missing table is built from the schema that the named type's static
                // BuildSchema(Type) returns, and it is stored so later calls reuse it. If any step
                // yields null, null is returned and nothing is stored.
                Type creater = AppRoot.Get<IReflector>().GetType(@"Push.Data.InfoCreater,Push.Data.Mapping");
                if (creater != null)
                {
                    System.Reflection.MethodInfo method = creater.GetMethod(@"BuildSchema", new Type[] { typeof(Type) });
                    if (method != null)
                    {
                        RecordSchema schema = (RecordSchema)method.Invoke(null, new object[] { typeof(TInfo) });
                        if (schema != null)
                        {
                            RecordTable<TInfo> newTable = new RecordTable<TInfo>(schema);
                            hashDatas.Add(type, newTable);
                            return newTable;
                        }
                    }
                }
                return null;
            }
        }
        #endregion
    }
}
