/*
 * Provides two key mappings: InfoMapKey wraps an entity's key property and reads or writes the
 * value through that property, while DbMapKey wraps a table key column.
 */
using System.Data;

using Push.Data.Mapping;

namespace Push.Data.Server
{
    /// <summary>
    /// 映射键实现
    /// </summary>
    public class InfoMapKey : IMapKey
    {
        public InfoMapKey(InfoKeyProperty prop)
        {
            Prop = prop;
        }

        public InfoKeyProperty Prop { get; }

        /// <summary>
        /// 映射属性名
        /// </summary>
        public string MapName => Prop.Name;

        /// <summary>
        /// 数据表列名
        /// </summary>
        public string DbColumn => Prop.DbColumn;

        /// <summary>
        /// Reads through the wrapped property of Prop, so info is expected to be an instance
        /// carrying that property.
        /// </summary>
        public object GetValue(object info)
        {
            return Prop.Property.GetValue(info);
        }

        public void SetValue(object info, object value)
        {
            Prop.Property.SetValue(info, value);
        }
    }

    public partial class DbMapKey : IMapKey
    {
        public DbMapKey(DbKeyColumn dbKey)
        {
            DbKey = dbKey;
        }

        /// <summary>
        /// MapName and DbColumn both return this column's Name, so no separate property name exists
        /// for a column-based key.
        /// </summary>
        public DbKeyColumn DbKey { get; }

        /// <summary>
        /// 映射属性名
        /// </summary>
        public string MapName => DbKey.Name;

        /// <summary>
        /// 数据表列名
        /// </summary>
        public string DbColumn => DbKey.Name;
    }

}
