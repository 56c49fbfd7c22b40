/*
 * Turns loose key values into FindKey lookups for a DbTable, accepting existing key objects, JSON
 * objects or a single plain value. Table names are resolved through DbModel.GetTable, and key
 * columns are read in the table's DbKeys order.
 */
using Newtonsoft.Json.Linq;
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Server;
using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    public class FindKeyHelper
    {
        public static FindKey AsKey(string dbTable, object value)
        {
            return AsKey(DbModel.GetTable(dbTable), value);
        }
        /// <summary>
        /// Key wrapper types are unwrapped into a new FindKey, while a FindKey passed in is
        /// returned unchanged.
        /// </summary>
        public static FindKey AsKey(DbTable dbTable, object value)
        {
            FindKey key;
            if (value is PrimaryKey)
            {
                key = FindKey.Build(value as PrimaryKey);
            }
            else if (value is ByKey)
            {
                key = FindKey.Build((value as ByKey).Key);
            }
            else if (value is FindKey)
            {
                key = value as FindKey;
            }
            else if (value is ActionKey)
            {
                key = FindKey.Build((value as ActionKey).Key);
            }
            else if (value is JObject)
            {
                // Every key column must appear as a JSON value whose formatted text is not empty,
                // so JSON null counts as missing. All missing names are reported together; for
                // example, keys Id and Line against an object holding only Id fail and name Line.
                JObject jobj = value as JObject;
                List<string> empType = new List<string>();
                PrimaryKey primaryKey = new PrimaryKey();
                foreach (DbKeyColumn dbk in dbTable.DbKeys)
                {
                    if (jobj[dbk.Name] is JValue jval && string.Format("{0}", jval.Value).IsNotEmpty())
                    {
                        primaryKey[dbk.Name] = jval.Value;
                    }
                    else
                    {
                        empType.Add(dbk.Name);
                    }
                }
                if (empType.Count > 0)
                {
                    throw new WarnException(1150016, string.Format(R.G(115016002, ""), dbTable.Name, string.Join(",", empType.ToArray())));
                }
                key = FindKey.Build(primaryKey);
            }
            else
            {
                // A plain value can fill only a single key column; for example, 42 for key Id
                // gives Id = 42. A composite key is rejected, and a table with no keys gets an
                // empty PrimaryKey.
                if (dbTable.DbKeys.Count > 1)
                {
                    throw new WarnException(1080007, string.Format(R.G(115016001, ""), dbTable.Name));
                }
                PrimaryKey primaryKey = new PrimaryKey();
                foreach(DbKeyColumn dbk in dbTable.DbKeys)
                {
                    primaryKey[dbk.Name] = value;
                }
                key = FindKey.Build(primaryKey);
            }
            return key;
        }
        public static string[] GetKeyNames(string dbTable)
        {
            return GetKeyNames(DbModel.GetTable(dbTable));
        }
        /// <summary>
        /// Returns the key column names in DbKeys order.
        /// </summary>
        public static string[] GetKeyNames(DbTable dbTable)
        {
            List<string> keyNames = new List<string>();
            foreach (DbKeyColumn dbk in dbTable.DbKeys)
            {
                keyNames.Add(dbk.Name);
            }
            return keyNames.ToArray();
        }
        /// <summary>
        /// Turns the key's values into criteria for the table through KeyHelper and wraps them in a
        /// FindPa.
        /// </summary>
        public static FindPa BuildPa(DbTable dbTable, FindKey findKey)
        {
            return FindPa.Build(KeyHelper.BuildCriterias(dbTable, findKey.Key));
        }
    }
}
