/*
 * Converts loosely typed input into action parameters and action record keys, choosing a path by
 * the runtime type of the value or by whether its text looks like a braced JSON object. AsParams
 * accepts an existing ActionParams, braced text that is deserialized, or anything else, which
 * yields parameters with an empty field array. AsKey uses the table's key columns to build a
 * primary key from a JObject or from a single plain value. It throws a WarnException that names
 * the missing key columns, or that rejects a plain value for a table with a composite key.
 */
using System.Collections.Generic;
using System.Linq;
using Push.Data;
using Newtonsoft.Json.Linq;
using Push.Data.Mapping;
using Push.Core;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 动作相关的辅助方法
    /// </summary>
    public static class ActionHelper
    {
        /// <summary>
        /// 将参数转换为动作参数
        /// </summary>
        /// <param name="p">参数</param>
        /// <returns></returns>
        public static ActionParams AsParams(object p)
        {
            ActionParams param = new ActionParams();
            if (p is ActionParams)
            {//如果就是动作参数
                param = p as ActionParams;
            }
            else if ((string.Format("{0}", p)).IsMatch("[\\{]{1}[\\s\\S]*[\\}]{1}"))
            {//如果json格式的动作参数
                // Reached when the text form of p matches the pattern of an opening brace followed
                // later by a closing brace, so the whole text is handed to the deserializer.
                param = SString.Deserialize<ActionParams>(string.Format("{0}", p));
            }
            else
            {
                // Any other input gives a new ActionParams whose Fields is an empty array rather
                // than null.
                param.Fields = new SpecifiedFields[] { };
            }

            return param;
        }

        /// <summary>
        /// 将记录键转换为动作记录键
        /// </summary>
        /// <param name="dbTable"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ActionKey AsKey(DbTable dbTable, object value)
        {
            ActionKey key = new ActionKey();
            if (value is ActionKey)
            {//如果就是动作记录键
                key = value as ActionKey;
            }
            else if (value is PrimaryKey)
            {//如果是主键
                // A bare PrimaryKey is wrapped in a new ActionKey, and the other members of that
                // ActionKey keep their defaults.
                key.Key = value as PrimaryKey;
            }
            else if (value is string && (string.Format("{0}", value)).IsMatch("[\\{]{1}[\\s\\S]*[\\}]{1}"))
            {//如果json格式的动作记录键
                key = SString.Deserialize<ActionKey>((string)value);
            }
            else if (value is JObject)
            {
                //根据关系配置查找本次actionkey结构 
                JObject jobj = value as JObject;
                List<string> errMsg = new List<string>();
                key.Key = new PrimaryKey();
                // Every key column is checked before throwing, so one message names all gaps; for
                // example, if columns A and B are both absent, the message lists "A,B".
                foreach (DbKeyColumn keyCol in dbTable.DbKeys)
                {
                    JValue keyValue = jobj[keyCol.Name] as JValue;
                    // A key value that is present but formats to empty text counts as missing.
                    if (keyValue != null && string.Format("{0}",keyValue.Value).IsNotEmpty())
                    {//给复合主键赋值
                        key.Key[keyCol.Name] = keyValue.Value;
                    }
                    else
                    {//记录缺少哪个键
                        errMsg.Add(keyCol.Name);
                    }
                }
                if(errMsg.Count > 0)
                {
                    throw new WarnException(1150016, string.Format(R.G(115016002, "{0}键值缺少{1}参数!"), dbTable.Name, string.Join(",", errMsg.ToArray())));
                }
            }
            else
            {//非主键+记录转主键字段+值
                if (dbTable.DbKeys.Count > 1)
                {//复合主键需要传入lookup格式参数
                    throw new WarnException(1080007, string.Format(R.G(115016001, "非DbTable[{0}]单一主键所以键值必须是动作键格式!"), dbTable.Name));
                }

                key.Key = new PrimaryKey();
                // With exactly one key column the plain value becomes that column's value.
                foreach (DbKeyColumn keyCol in dbTable.DbKeys)
                {
                    key.Key[keyCol.Name] = value;
                }
            }

            return key;
        }
    }
}
