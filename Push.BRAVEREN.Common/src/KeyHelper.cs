/*
 * Builds PrimaryKey objects for database tables from many input shapes, turns a key into equality
 * criteria, and extracts keys from DataTable rows. Table metadata comes from DbModel by name or
 * from a DbTable, whose DbKeys list defines which columns a key needs. Emptiness is judged on the
 * value's formatted text, so a null value counts as empty. The table-based builders report every
 * missing column at once in a single WarnException.
 */
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;

namespace Push.BRAVEREN.Common
{
    public static class KeyHelper
    {

        public static PrimaryKey AsKey(string dbTable, object value)
        {
            return AsKey(DbModel.GetTable(dbTable), value);
        }

        /// <summary>
        /// Accepts an existing PrimaryKey, unwraps the Key of a ByKey, FindKey or ActionKey, reads
        /// key columns from a JObject, or treats any other value as the single key value; the first
        /// matching type wins.
        /// </summary>
        public static PrimaryKey AsKey(DbTable dbTable, object value)
        {
            PrimaryKey key;
            if (value is PrimaryKey)
                key = value as PrimaryKey;
            else if (value is ByKey)
                key = (value as ByKey).Key;
            else if (value is FindKey)
                key = (value as FindKey).Key;
            else if (value is ActionKey)
                key = (value as ActionKey).Key;
            else if (value is JObject)
            {
                var jobj = (value as JObject);
                var listEmptys = new List<string>();
                key = new PrimaryKey();
                // Every key column must be present as a non-empty scalar, and a nested object or
                // array fails the JValue cast and is reported as missing. E.g. {"Id":""} on a
                // table keyed by Id and Line throws naming "Id,Line".
                foreach (DbKeyColumn col in dbTable.DbKeys)
                {
                    var jval = jobj[col.Name] as JValue;
                    if (jval != null && string.Format("{0}", jval.Value).IsNotEmpty())
                        key[col.Name] = jval.Value;
                    else
                        listEmptys.Add(col.Name);
                }

                if (listEmptys.Count > 0)
                    throw new WarnException(1150016, string.Format(R.G(115016002, ""),
                         dbTable.Name, string.Join(",", listEmptys.ToArray())));
            }
            else
            {
                // A plain value can only fill a single-column key, so composite keys are refused
                // here, and the value itself is not checked for emptiness.
                if (dbTable.DbKeys.Count > 1)
                    throw new WarnException(1080007, string.Format(R.G(115016001, ""), dbTable.Name));

                key = new PrimaryKey();
                foreach (DbKeyColumn col in dbTable.DbKeys)
                {
                    key[col.Name] = value;
                }
            }

            return key;

        }

        /// <summary>
        /// 创建主键, 不允许为null或空, 不检测是否符合主键定义的个数.
        /// </summary>
        /// <param name="dbTable"></param>
        /// <param name="dictKeys">对表主键的描述</param>
        /// <returns></returns>
        public static PrimaryKey AsKey(DbTable dbTable, Dictionary<string, object> dictKeys)
        {
            var key = new PrimaryKey();
            var listEmptys = new List<string>();
            // Entries that are not key columns are ignored; each key column that is absent or
            // empty is collected for the error.
            foreach (DbKeyColumn col in dbTable.DbKeys)
            {
                if (dictKeys.ContainsKey(col.Name) && string.Format("{0}", dictKeys[col.Name]).IsNotEmpty())
                    key[col.Name] = dictKeys[col.Name];
                else
                    listEmptys.Add(col.Name);
            }

            if (listEmptys.Count > 0)
                throw new WarnException(1150016, string.Format(R.G(115016002, ""), dbTable.Name, string.Join(",", listEmptys.ToArray())));

            return key;

        }

        public static string[] GetKeyNames(string dbTable)
        {
            return GetKeyNames(DbModel.GetTable(dbTable));
        }

        /// <summary>
        /// Names are returned in DbKeys order.
        /// </summary>
        public static string[] GetKeyNames(DbTable dbTable)
        {
            var listNames = new List<string>();
            foreach (DbKeyColumn c in dbTable.DbKeys)
            {
                listNames.Add(c.Name);
            }
            return listNames.ToArray();
        }

        /// <summary>
        /// Produces one equality criterion per key column by comparing the column object with the
        /// key's value, and refuses to build a partial filter when any key value is empty.
        /// </summary>
        public static ICriterion[] BuildCriterias(DbTable dbTable, PrimaryKey pKey)
        {
            var listEmptys = new List<string>();
            var list = new List<ICriterion>();
            foreach (DbKeyColumn c in dbTable.DbKeys)
            {
                var val = pKey[c.Name];
                if (string.Format("{0}", val).IsNotEmpty())
                    list.Add(c == val);
                else
                    listEmptys.Add(c.Name);
            }

            if (listEmptys.Count > 0)
                throw new WarnException(1150016, string.Format(R.G(115016002, ""),
                    dbTable.Name, string.Join(",", listEmptys.ToArray())));

            return list.ToArray();
        }

        /// <summary>
        /// 从一个表中根据字段名构造主健. 如果是表达式构造主健能力不够强大时可以使用.
        /// </summary>
        /// <param name="keyFields">字段名列表</param>
        /// <param name="dataTable">数据表</param>
        /// <returns></returns>
        public static PrimaryKey[] AsKeys(string[] keyFields, DataTable dataTable)
        {
            var list = new List<PrimaryKey>();

            // If any requested field is not a column of the table, an empty array is returned
            // rather than an error.
            foreach (var field in keyFields)
            {
                if (!dataTable.Columns.Contains(field))
                    return list.ToArray();
            }

            // Rows with an empty value in any key field yield null from BuildKey and are skipped,
            // so the result can be shorter than the row count.
            foreach (DataRow row in dataTable.Rows)
            {
                var key = BuildKey(keyFields, row);
                if (key != null)
                    list.Add(key);
            }
            return list.ToArray();
        }



        private static PrimaryKey BuildKey(string[] keyFields, DataRow dataRow)
        {
            var key = new PrimaryKey();
            foreach (var field in keyFields)
            {
                if (string.Format("{0}", dataRow[field]).IsEmpty())
                {
                    return null; //任何一个为空都直接返回null
                }

                key[field] = dataRow[field];
            }

            return key;
        }
    }
}
