/*
 * Turns many forms of record key into a Push.Data.Server.ByKey for a table, and derives key names
 * and query criteria from the table's key columns. AsKey tests the value's runtime type in turn
 * (PrimaryKey, ByKey, FindKey, ActionKey, JObject) and treats anything else as a single key value,
 * wrapping each result with ByKey.Build. The overloads that take a table name resolve the table
 * through DbModel.GetTable and delegate. BuildCriterias turns a ByKey's key into criteria with
 * KeyHelper and attaches them to that same ByKey.
 */
using System.Collections.Generic;
using System.Linq;
using Push.Data;
using Newtonsoft.Json.Linq;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Core;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 记录键相关辅助方法
    /// </summary>
    public class ByKeyHelper
    {
        /// <summary>
        /// 将传入的记录键数据转换为对应的记录键类型对象
        /// </summary>
        /// <param name="dbTable">数据表</param>
        /// <param name="value">记录键数据</param>
        /// <returns></returns>
        public static Push.Data.Server.ByKey AsKey(string dbTable,object value)
        {
            return AsKey(DbModel.GetTable(dbTable), value);
        }

        /// <summary>
        /// 将传入的记录键数据转换为对应的记录键类型对象
        /// </summary>
        /// <param name="dbTable">数据表</param>
        /// <param name="value">记录键数据</param>
        /// <returns></returns>
        public static Push.Data.Server.ByKey AsKey(DbTable dbTable, object value)
        {
            Push.Data.Server.ByKey key;

            if (value is PrimaryKey)
            {//如果是主键
                key = Push.Data.Server.ByKey.Build(value as PrimaryKey);
            }
            else if (value is Push.Data.Server.ByKey)
            {//如果是记录键
                key = value as Push.Data.Server.ByKey;
            }
            else if (value is FindKey)
            {
                // Only the FindKey's Key is carried into the result.
                key =Push.Data.Server.ByKey.Build((value as FindKey).Key);
            }
            else if (value is ActionKey)
            {//如果是动作记录键
                ActionKey keyType = value as ActionKey;
                // Both the ActionKey itself and its inner primary key are passed to ByKey.Build.
                key = Push.Data.Server.ByKey.Build(keyType, keyType.Key);
            }
            else if (value is JObject)
            {
                //根据关系配置查找本次actionkey结构 
                JObject jobj = value as JObject;
                List<string> errMsg = new List<string>();
                PrimaryKey byKey = new PrimaryKey();
                foreach (DbKeyColumn keyCol in dbTable.DbKeys)
                {
                    JValue keyValue = jobj[keyCol.Name] as JValue;
                    // A value that is present but formats to empty text counts as missing, and
                    // every column is checked before the single WarnException lists all missing
                    // names.
                    if (keyValue != null && string.Format("{0}", keyValue.Value).IsNotEmpty())
                    {//给复合主键赋值
                        byKey[keyCol.Name] = keyValue.Value;
                    }
                    else
                    {//记录缺少哪个键
                        errMsg.Add(keyCol.Name);
                    }
                }
                if (errMsg.Count > 0)
                {
                    throw new WarnException(1150016, string.Format(R.G(115016002, "{0}键值缺少{1}参数!"), dbTable.Name, string.Join(",", errMsg.ToArray())));
                }

                key = Push.Data.Server.ByKey.Build(byKey);
            }
            else
            {//非主键+记录转主键字段+值
                // Strings are not parsed here: any string, including JSON text, is treated as a
                // plain key value, so for a composite-key table it throws.
                if (dbTable.DbKeys.Count > 1)
                {//复合主键需要传入lookup格式参数
                    throw new WarnException(1080007, string.Format(R.G(115016001, "非DbTable[{0}]单一主键所以键值必须是动作键格式!"), dbTable.Name));
                }
                else
                {//就一个主键字段则转换为PrimaryKey
                    PrimaryKey theKey = new PrimaryKey();
                    foreach (DbKeyColumn keyCol in dbTable.DbKeys)
                    {
                        theKey[keyCol.Name] = value;
                    }
                    key = Push.Data.Server.ByKey.Build(theKey);
                }
            }
            return key;
        }

        /// <summary>
        /// 获取表格的键名称数组
        /// </summary>
        /// <param name="dbTable">数据表</param>
        /// <returns></returns>
        public static string[] GetKeyNames(string dbTable)
        {
            return GetKeyNames(DbModel.GetTable(dbTable));
        }

        /// <summary>
        /// 获取表格的键名称数组
        /// </summary>
        /// <param name="dbTable">数据表</param>
        /// <returns></returns>
        public static string[] GetKeyNames(DbTable dbTable)
        {
            // Names come back in the order of dbTable.DbKeys, and a table with no key columns
            // gives an empty array.
            List<string> keys = new List<string>();
            foreach (DbKeyColumn keyCol in dbTable.DbKeys)
            {
                keys.Add(keyCol.Name);
            }
            return keys.ToArray();
        }

        /// <summary>
        /// 构建条件模型
        /// </summary>
        /// <param name="dbTable"></param>
        /// <param name="byKey"></param>
        /// <returns></returns>
        public static Push.Data.Server.ByCriterias BuildCriterias(DbTable dbTable, Push.Data.Server.ByKey byKey)
        {
            // The ByKey passed in becomes the base of the criteria model, so its key information
            // travels with the generated criteria.
            ICriterion[] criterias = KeyHelper.BuildCriterias(dbTable, byKey.Key);
            return Push.Data.Server.ByCriterias.Build(byKey, criterias);
        }
    }
}
