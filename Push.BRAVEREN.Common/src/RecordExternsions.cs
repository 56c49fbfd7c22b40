/*
 * Extension methods that copy field values between RecordInfo objects, rebuild records into fresh
 * instances, and move values to and from JObject. Copying matches fields by name through the
 * schemas' MappingIndex and assigns a value only when the field exists in both records with the
 * same declared type; otherwise the target keeps its own value. CopyNew and Rebuild create new
 * instances through a constructor that takes a RecordSchema, and Rebuild recurses into child
 * tables and related single records. The JObject loaders set only scalar JValue properties whose
 * names the record has.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Push.Data;
using Newtonsoft.Json.Linq;
using Push.Data.Mapping;

namespace Push.BRAVEREN.Common
{
    public static class RecordExternsions
    {
        public static TInfo CopyNew<TInfo>(this RecordInfo record) where TInfo : RecordInfo
        {
            // A schema is built on every call and handed to TInfo's constructor, so TInfo needs a
            // public constructor that takes a RecordSchema, or Activator throws.
            var schema = Push.Data.InfoCreater.BuildSchema(typeof(TInfo));
            return CopyNew<TInfo>(record, schema);
        }

        public static TInfo CopyNew<TInfo>(this RecordInfo record, Push.Data.RecordSchema schema) where TInfo : RecordInfo
        {
            TInfo target = (TInfo)System.Activator.CreateInstance(typeof(TInfo), schema);
            // A null source gives an empty new record instead of throwing.
            if (record != null)
            {
                CopyFrom(target, record);
            }
            return target;
        }

        /// <summary>
        /// The declared return type is object, but the value is a RecordInfo of the source's own
        /// runtime type.
        /// </summary>
        public static object Rebuild(this RecordInfo record)
        {
            var schema = Push.Data.InfoCreater.BuildSchema(record.GetType());
            return Rebuild(record, schema);
        }
        private static object Rebuild(this RecordInfo record, Push.Data.RecordSchema schema)
        {
            var type = record.GetType();
            var newInfo = System.Activator.CreateInstance(type, schema) as RecordInfo;
            // RebuildSelf fills the new record from the source; the Multiples and Singles below
            // are then rebuilt into the new record as separate instances.
            newInfo.RebuildSelf(record);

            record.Multiples.ForEach(kv=> {
                var type1 = kv.Value.GetType();
                // Only RecordTable<T> values are rebuilt, and other kinds of Multiples entries are
                // left out of the copy.
                if (type1.IsGenericType && typeof(RecordTable<>) == type1.GetGenericTypeDefinition())
                {
                    var type2 = type1.GetGenericArguments()[0];
                    var schema2 = Push.Data.InfoCreater.BuildSchema(type2);
                    // One child schema is built per table and shared by every rebuilt row; the new
                    // list is stored in newInfo.Multiples under the element type T, not the list
                    // type.
                    var newList = System.Activator.CreateInstance(type1, schema2) as System.Collections.IList;
                    foreach (var info in kv.Value as System.Collections.ICollection)
                    {
                        newList.Add(Rebuild(info as RecordInfo, schema2));
                    }
                    //加入实体信息列表
                    newInfo.Multiples.Add(type2, newList);
                }
            });

            record.Singles.ForEach(kv=> {
                //在场景中通常主从结构的VRecordInfo是被关联记录，而不是关联的源头的从记录。
                //所以不需要复制
                var type1 = kv.Value.GetType();
                // Singles whose value is not a RecordInfo are left out too. Each kept single goes
                // through the public overload, so its schema is built from its own type.
                if (typeof(RecordInfo).IsAssignableFrom(type1) && !typeof(VRecordInfo).IsAssignableFrom(type1))
                {
                    newInfo.Singles.Add(type1, Rebuild(kv.Value as RecordInfo));
                }
            });

            // TimeStamp is copied only when both the source and the copy implement ITimeStamp.
            if (record is ITimeStamp && newInfo is ITimeStamp)
            {
                (newInfo as ITimeStamp).TimeStamp = (record as ITimeStamp).TimeStamp;
            }
            return newInfo;
        }

        public static void LoadJObject(this RecordInfo info, JObject jObj)
        {
            if (jObj != null)
            {
                foreach (var jProp in jObj.Properties())
                {
                    // Nested objects and arrays are skipped, because only JValue properties are
                    // assigned.
                    if (info.Exists(jProp.Name))
                    {
                        if (jProp.Value is JValue jValue)
                        {
                            info[jProp.Name] = jValue.Value;
                        }
                    }
                }
            }
        }

        public static void LoadJObject(this RecordInfo info, JObject jObj, params string[] fieldIncludes)
        {
            // A null fieldIncludes loads nothing, just like a null jObj.
            if (jObj != null && fieldIncludes != null)
            {
                // Names are compared in lower case, so an entry "Code" admits a property "CODE";
                // info.Exists and the assignment still use the property's own name.
                var m = fieldIncludes.AsMap(f => f.ToLower());
                foreach (var jProp in jObj.Properties())
                {
                    if (m.ContainsKey(jProp.Name.ToLower()) && info.Exists(jProp.Name))
                    {
                        if (jProp.Value is JValue jValue)
                        {
                            info[jProp.Name] = jValue.Value;
                        }
                    }
                }
            }
        }

        public static void CopyDyFields(this RecordInfo info, RecordInfo record)
        {
            // Nothing is copied when the table id computed for info is unknown to DbModel.
            // Otherwise only that table's DyCols are copied, with the same name-and-type test as
            // CopyFrom.
            var tblId = InfoHelper.CalcTableID(info);
            if (DbModel.HasTable(tblId))
            {
                var dbTable = DbModel.GetTable(tblId);
                foreach (var idCol in dbTable.DyCols)
                {
                    int nIndex = info.Schema.MappingIndex(idCol.Name);
                    int rIndex = record.Schema.MappingIndex(idCol.Name);
                    if (nIndex != -1 && rIndex != -1 && info.Schema[nIndex].Type == record.Schema[rIndex].Type)
                    {//示例：wbs统一新增范畴的begin_date字段时，将旧范畴的时间拷贝过去
                        info[nIndex] = record[rIndex];
                    }
                }
            }
        }

        public static void CopyFrom(this RecordInfo info, RecordInfo record)
        {
            for (var i = 0; i < info.Schema.Count; i++)
            {
                var f = info.Schema[i];
                var rIndex = record.Schema.MappingIndex(f.Name);
                // For example, a target field Qty of type decimal is filled only if the source
                // also has Qty as decimal; a source Qty of type int leaves the target unchanged.
                if(rIndex != -1 && f.Type == record.Schema[rIndex].Type)
                {
                    info[i] = record[rIndex];
                }
            }
        }

        public static void CopyIncludes(this RecordInfo info, RecordInfo record, params DbColumn[] dbColumnIncludes)
        {
            // Column names are taken with Exec and passed to the string overload.
            CopyIncludes(info, record, dbColumnIncludes.Exec(col => col.Name));
        }

        public static void CopyIncludes(this RecordInfo info, RecordInfo record, params string[] fieldIncludes)
        {
            var m = new Dictionary<string, string>();
            // With no include names the map stays empty, so nothing is copied.
            if (fieldIncludes.IsNotEmpty())
            {
                m = fieldIncludes.AsMap(f => f.ToLower());
            }

            for (var i = 0; i < info.Schema.Count; i++)
            {
                var f = info.Schema[i];
                if (m.ContainsKey(f.Name.ToLower()))
                {
                    var rIndex = record.Schema.MappingIndex(f.Name);
                    if (rIndex != -1 && f.Type == record.Schema[rIndex].Type)
                    {
                        info[i] = record[rIndex];
                    }
                }
            }
        }

        public static void CopyExcludes(this RecordInfo info, RecordInfo record, params DbColumn[] dbColumnExcludes)
        {
            CopyExcludes(info, record, dbColumnExcludes.Exec(col => col.Name));
        }

        public static void CopyExcludes(this RecordInfo info, RecordInfo record, params string[] fieldExcludes)
        {
            var m = new System.Collections.Generic.Dictionary<string, string>();
            // With no exclude names every matching field is copied, the same as CopyFrom.
            if (fieldExcludes.IsNotEmpty())
            {
                m = fieldExcludes.AsMap(f => f.ToLower());
            }

            for (var i = 0; i < info.Schema.Count; i++)
            {
                var f = info.Schema[i];
                if (!m.ContainsKey(f.Name.ToLower()))
                {
                    var rIndex = record.Schema.MappingIndex(f.Name);
                    if (rIndex != -1 && f.Type == record.Schema[rIndex].Type)
                    {
                        info[i] = record[rIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Every requested name appears in the result, and a missing field becomes JSON null; a
        /// name listed twice makes JObject.Add throw.
        /// </summary>
        public static JObject ToJObj(this RecordInfo info, params string[] fieldIncludes)
        {
            JObject obj = new JObject();
            foreach (string fieldName in fieldIncludes)
            {
                if (info.Exists(fieldName))
                {
                    obj.Add(fieldName, new JValue(info[fieldName]));
                }
                else
                {
                    obj.Add(fieldName, JValue.CreateNull());
                }
            }
            return obj;
        }
    }
}
