/*
 * Adapts reflected info properties to the mapping interfaces in three forms: a plain field tied to
 * a database column, an extern field described by table, alias and column names, and an extra
 * field that depends on other properties. Values are read, and for fields and externs written,
 * through the wrapped property's Property member. An extension method also wraps an InfoSchema as
 * a MapSchema.
 */
using System;
using System.Reflection;

namespace Push.Data.Server
{
    public static class InfoSchemaExtensions
    {
        /// <summary>
        /// Creates a new MapSchema on each call; no result is cached.
        /// </summary>
        public static MapSchema AsFixed(this InfoSchema schema)
        {
            return new MapSchema(schema);
        }
    }

    public class InfoMapExtern : IMapExtern, IMapValue
    {
        public InfoMapExtern(InfoExternProperty prop)
        {
            this.Prop = prop;
        }

        public InfoExternProperty Prop
        {
            get;
        }

        public string MapName
        {
            get { return Prop.Name; }
        }

        public String ExTable
        {
            get { return Prop.ExTable; }
        }

        public String ExAlias
        {
            get { return Prop.ExAlias; }
        }

        public String ExColumn
        {
            get { return Prop.ExColumn; }
        }

        public String DDColumn
        {
            get { return Prop.DDColumn; }
        }

        public object GetValue(object info)
        {
            return Prop.Property.GetValue(info);
        }

        public void SetValue(object info, object value)
        {
            Prop.Property.SetValue(info, value);
        }
    }

    public class InfoMapExtra : IMapExtra
    {
        public InfoMapExtra(InfoExtraProperty prop)
        {
            this.Prop = prop;
        }

        public InfoExtraProperty Prop
        {
            get;
        }

        public String PropName
        {
            get { return Prop.Name; }
        }

        public String Provider
        {
            get { return Prop.Provider; }
        }

        public String[] DependProperties
        {
            get { return Prop.DependProperties; }
        }


        public object GetValue(object info)
        {
            return Prop.Property.GetValue(info);
        }

        /// <summary>
        /// Objects without change tracking count as changed, so for them the extra is treated as
        /// needing work.
        /// </summary>
        public bool IsChanged(object info)
        {
            if (info is IDataChanged)
            {
                return (info as IDataChanged).IsChanged(Prop.Name);
            }

            return true;
        }

        /// <summary>
        /// Returns one value per name in DependProperties, in the same order. A name with no
        /// public, readable instance property on the object's runtime type yields null in its slot,
        /// so positions stay aligned. For example, names {"A","Missing"} give {value of A, null}.
        /// With no dependencies, the result is an empty array.
        /// </summary>
        public Object[] GetDependValues(object info)
        {
            if (DependProperties.IsNotEmpty())
            {
                var propValues = new System.Collections.Generic.List<object>();
                // Properties are looked up on the runtime type of info, so properties declared
                // only on a subclass are found too.
                Type tpInfo = info.GetType();
                foreach (var prop in DependProperties)
                {
                    PropertyInfo tpProp = tpInfo.GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
                    if (tpProp != null && tpProp.CanRead)
                    {
                        propValues.Add(tpProp.GetValue(info, null));
                    }
                    else
                        propValues.Add(null);
                }
                return propValues.ToArray();
            }

            return new object[0];
        }
    }


    public class InfoMapField : IMapField, IMapValue
    {
        public InfoMapField(InfoProperty prop)
        {
            this.Prop = prop;
        }

        public InfoProperty Prop
        {
            get;
        }

        public string MapName
        {
            get { return Prop.Name; }
        }

        public string DbColumn
        {
            get { return Prop.DbColumn; }
        }

        public object GetValue(object info)
        {
            return Prop.Property.GetValue(info);
        }

        public void SetValue(object info, object value)
        {
            Prop.Property.SetValue(info, value);
        }
    }

}
