/*
 * Describes, through reflection, how the public instance properties of a record type map to
 * storage. InfoSchema takes a type that carries a TableAttribute and sorts each property by its
 * attributes into key, ordinary, external or custom lists. It also puts properties into a separate
 * extra-storage list, then freezes each list into a NamedFixedCollection. Each descriptor derives
 * from the reflected property its name, a VType and, for non-nullable types, a default value. The
 * key, ordinary and external kinds also resolve a column name, which falls back to the property
 * name when the attribute gives none.
 */
using System;
using System.Reflection;
using Push.Core;
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// Info 属性成员集合的数据对象（BaseInfoProperty 数组）
    /// </summary>
    [Serializable]
    public class BaseInfoProperty : INamedItem
    {
        /// <summary>
        /// Runs FillBy with the reflected property; the derived kinds rely on this base constructor
        /// having run before they read Name for their column fallback.
        /// </summary>
        public BaseInfoProperty(PropertyInfo property)
        {
            FillBy(property);
        }

        protected void FillBy(PropertyInfo property)
        {
            // Works from the declared property type, not from the type of any current value.
            Type infoRealType = property.PropertyType;

            Property = property;
            Name = property.Name;
            Type = VHelper.ToType(infoRealType);
            // Reference types and any generic value type count as nullable: string and int? give
            // true, while int and DateTime give false.
            CanNull = (!infoRealType.IsValueType || infoRealType.IsGenericType);
            // DefValue is filled only for non-nullable types, from the mapped VType; for nullable
            // ones it stays null.
            if (!CanNull)
                DefValue = VHelper.GetNotNullDefault(Type);
        }

        /// <summary>
        /// 以属性方式访问的 RecordInfo 中的数据块（ .NET 反射的 Property 对象）
        /// </summary>
        public PropertyInfo Property
        {
            get;
            private set;
        }

        /// <summary>
        /// Info 属性的名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Info 属性的类型
        /// </summary>
        public VType Type
        {
            get;
            private set;
        }

        /// <summary>
        /// 此属性是否允许为 null
        /// </summary>
        public bool CanNull
        {
            get;
            private set;
        }

        /// <summary>
        /// null 状态下的默认值（仅在不允许 null 时有效）
        /// </summary>
        public object DefValue
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(107001001, @"<{0}>"), Name);
        }
    }

    /// <summary>
    /// 自定义数据属性的数据对象（InfoCustProperty 数组）
    /// </summary>
    [Serializable]
    public class InfoCustProperty : INamedItem
    {
        /// <summary>
        /// Unlike the other kinds, this one does not derive from BaseInfoProperty, so it carries
        /// only the property and its name, with no VType, nullability or column.
        /// </summary>
        public InfoCustProperty(PropertyInfo property)
        {
            Property = property;
            Name = property.Name;
        }

        /// <summary>
        /// 以属性方式访问的 RecordInfo 中的数据块（ .NET 反射的 Property 对象）
        /// </summary>
        public PropertyInfo Property
        {
            get;
            private set;
        }

        /// <summary>
        /// Info 属性的名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 外部数据的属性的成员集合的数据对象（InfoExternProperty 数组）
    /// </summary>
    [Serializable]
    public class InfoExternProperty : BaseInfoProperty
    {
        public InfoExternProperty(PropertyInfo property, ExternPropertyAttribute attr)
            : base(property)
        {
            ExTable = attr.Table;
            // Uses the attribute's Column when it is non-empty, else the property name, e.g. a
            // property Code with no Column maps to column Code; Name is already set because the
            // base constructor ran first.
            ExColumn = !attr.Column.IsEmpty() ? attr.Column : Name;
            ExAlias = attr.Alias;

            //如果声明了 DDColumn 则记录下来
            if (property.IsDefined<ExternDDColumnAttribute>())
            {
                // Only reached when the attribute is present; otherwise DDColumn stays null.
                ExternDDColumnAttribute ddAttr = property.GetAttribute<ExternDDColumnAttribute>();
                DDColumn = ddAttr.Column;
            }
        }

        /// <summary>
        /// Copied from the attribute without any fallback, unlike ExColumn; ExAlias is handled the
        /// same way.
        /// </summary>
        public string ExTable
        {
            get;
            private set;
        }

        public string ExAlias
        {
            get;
            private set;
        }

        public string ExColumn
        {
            get;
            private set;
        }

        /// <summary>
        /// DD 所依据的列
        /// </summary>
        public string DDColumn
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 计算属性的数据对象（InfoExtraProperty 数组）
    /// </summary>
    [Serializable]
    public class InfoExtraProperty : BaseInfoProperty
    {
        public InfoExtraProperty(PropertyInfo property, ExtraStorageAttribute attr)
            : base(property)
        {
            Provider = attr.Provider;
            // Assigns the attribute's own array reference, so both objects share the same
            // DependProperties array.
            DependProperties = attr.DependProperties;
        }

        /// <summary>
        /// 附属存储的 Provider 字符串，即交由 Provider 机制的断言
        /// </summary>
        public string Provider
        {
            get;
            private set;
        }

        /// <summary>
        /// 作为依赖条件的属性名集合
        /// </summary>        
        public string[] DependProperties
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 主键属性的数据对象（InfoKeyProperty 数组）
    /// </summary>
    [Serializable]
    public class InfoKeyProperty : BaseInfoProperty
    {
        public InfoKeyProperty(PropertyInfo property, KeyPropertyAttribute attr)
            : base(property)
        {
            // Falls back to the property name when the attribute's Column is empty, as it is for
            // [KeyProperty] without arguments.
            DbColumn = !attr.Column.IsEmpty() ? attr.Column : Name;
        }

        public string DbColumn
        {
            get;
            private set;
        }
    }

    
    /// <summary>
    /// 普通属性的数据对象（InfoProperty 数组）
    /// </summary>
    [Serializable]
    public class InfoProperty : BaseInfoProperty
    {
        public InfoProperty(PropertyInfo property, PropertyAttribute attr)
            : base(property)
        {
            // Falls back to the property name when Column is empty, as it is for [Property]
            // without arguments.
            DbColumn = !attr.Column.IsEmpty() ? attr.Column : Name;
        }

        public string DbColumn
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Info 对象的对象模式信息
    /// </summary>    
    [Serializable]
    public class InfoSchema
    {
        /// <summary>
        /// Throws for a null type or for a type lacking TableAttribute, so any built schema comes
        /// from a type that declares a table.
        /// </summary>
        public InfoSchema(Type type)
        {
            FillBy(type);
        }

        private void FillBy(Type type)
        {
            if (type == null) Throw.ArguNull("type");

            // Info 的元数据
            Type = type;
            if (!Type.IsDefined<TableAttribute>()) throw new WarnException(1070001, string.Format(R.G(107002001, @"<Info type='{0}'>没有声明 Table 特性"), type.Name));

            TableAttribute tableAttr = Type.GetAttribute<TableAttribute>();
            DbTable = tableAttr.Table;
            // Copied as the type's declaration sets it; TableAttribute defaults it to false.
            IgnoreDyColumns = tableAttr.IgnoreDyColumns;

            //遍历属性
            System.Collections.Generic.List<InfoKeyProperty> listKeys = new System.Collections.Generic.List<InfoKeyProperty>();
            System.Collections.Generic.List<InfoProperty> listProps = new System.Collections.Generic.List<InfoProperty>();
            System.Collections.Generic.List<InfoExternProperty> listExterns = new System.Collections.Generic.List<InfoExternProperty>();
            System.Collections.Generic.List<InfoExtraProperty> listExtras = new System.Collections.Generic.List<InfoExtraProperty>();
            System.Collections.Generic.List<InfoCustProperty> listCusts = new System.Collections.Generic.List<InfoCustProperty>();

            // Only public instance properties are scanned, inherited ones included. The else-if
            // chain gives each property at most one primary kind, in the order key, ordinary,
            // external, custom. A property marked with both KeyProperty and Property goes only to
            // Keys. One with none of the three goes to Custs unless it is marked
            // NonStringSerialized.
            foreach (PropertyInfo property in Type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                //KeyProperty
                if (property.IsDefined<KeyPropertyAttribute>())
                {
                    KeyPropertyAttribute attr = property.GetAttribute<KeyPropertyAttribute>();
                    listKeys.Add(new InfoKeyProperty(property, attr));
                }
                //Property
                else if (property.IsDefined<PropertyAttribute>())
                {
                    PropertyAttribute attr = property.GetAttribute<PropertyAttribute>();
                    listProps.Add(new InfoProperty(property, attr));
                }
                //ExternProperty
                else if (property.IsDefined<ExternPropertyAttribute>())
                {
                    ExternPropertyAttribute attr = property.GetAttribute<ExternPropertyAttribute>();
                    listExterns.Add(new InfoExternProperty(property, attr));
                }
                //其余未声明 NonStringSerialized 的属性作为自定义属性
                else if (!property.IsDefined<NonStringSerializedAttribute>())
                {
                    listCusts.Add(new InfoCustProperty(property));
                }

                //附加属性，可以与上面的属性属性重叠
                if (property.IsDefined<ExtraStorageAttribute>())
                {
                    // Checked outside the chain, so a property can sit in Extras and also in Keys,
                    // Props or Externs, or in Custs when it has no other attribute.
                    ExtraStorageAttribute attr = property.GetAttribute<ExtraStorageAttribute>();
                    listExtras.Add(new InfoExtraProperty(property, attr));
                }
            }

            // 属性全部在初始时就构建完，避免之后重复构建
            Keys = new NamedFixedCollection<InfoKeyProperty>(listKeys.ToArray());
            Props = new NamedFixedCollection<InfoProperty>(listProps.ToArray());
            Externs = new NamedFixedCollection<InfoExternProperty>(listExterns.ToArray());
            Extras = new NamedFixedCollection<InfoExtraProperty>(listExtras.ToArray());
            Custs = new NamedFixedCollection<InfoCustProperty>(listCusts.ToArray());
        }

        // Info 类型
        public Type Type
        {
            get;
            private set;
        }

        // 数据库表名
        public string DbTable
        {
            get;
            private set;
        }

        public bool IgnoreDyColumns
        {
            get;
            private set;
        }

        // Info 声明中 KeyProperty 声明的属性
        public NamedFixedCollection<InfoKeyProperty> Keys
        {
            get;
            private set;
        }

        // Info 声明中 Property 声明的属性
        public NamedFixedCollection<InfoProperty> Props
        {
            get;
            private set;
        }

        // Info 声明中 ExternProperty 声明的属性
        public NamedFixedCollection<InfoExternProperty> Externs
        {
            get;
            private set;
        }

        // Info 声明中 ExtraStorage 声明的属性
        public NamedFixedCollection<InfoExtraProperty> Extras
        {
            get;
            private set;
        }

        // Info 声明中其它的属性
        public NamedFixedCollection<InfoCustProperty> Custs
        {
            get;
            private set;
        }
    }
}
