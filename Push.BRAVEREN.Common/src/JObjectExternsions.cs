using Newtonsoft.Json.Linq;
using Push.Data;
using System;

namespace Push.BRAVEREN.Common
{
    public static class JObjectExternsions
    {
        /// <summary>
        /// 返回JObject中对应的Token  默认返回null
        /// </summary>
        /// <example>
        ///jObj.Prop("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static JToken Prop(this JObject jObj, params string[] props)
        {
            // Walks the chain one name at a time; if any step before the last is missing or not an
            // object, the result is null.
            var child = jObj;
            JToken token = null;
            for (int i = 0; i < props.Length; i++)
            {
                // Only the last name may give any kind of token; every step before it must be an
                // object to go deeper.
                if (i != props.Length - 1)
                {
                    child = GetProp(child, props[i]) as JObject;
                    if (child != null)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // The last name is read from whatever object was reached, and its token is
                // returned as found.
                token = GetProp(child, props[i]);
                break;
            }
            return token;
        }

        /// <summary>
        /// A name may carry an index, for example "items[2]" reads the third element of the "items"
        /// array.
        /// </summary>
        private static JToken GetProp(JObject child, string prop)
        {
            //不含有[]则直接返回
            if (!prop.Contains("["))
            {
                // A plain name uses the JObject indexer, which gives null when the property is
                // missing.
                return child[prop];
            }
            // After splitting, the first part is the array name and the second is the index.
            string[] names = prop.SplitBy("[", "]");
            //优先取数组
            var array = child[names[0]] as JArray;
            //如果集合存在对应位置值则返回，否则默认返回null
            int index = int.Parse(names[1]);
            // If the property is not an array or the index is out of range, null is returned
            // instead of an exception; an index that is not a number still makes int.Parse throw.
            if (array != null && index >= 0 && index < array.Count)
            {
                return array[index];
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的int类型值 默认返回0
        /// </summary>
        /// <example>
        ///jObj.VInt("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static int VInt(this JObject jObj, params string[] props)
        {
            // Null is returned only when the token is a plain value; objects and arrays give the
            // default.
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToInt(jVal.Value);
            }
            return 0;
        }
        /// <summary>
        /// 返回JObject中对应的int64类型值 默认返回0
        /// </summary>
        /// <example>
        ///jObj.VInt64("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static long VInt64(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToLong(jVal.Value);
            }
            return 0;
        }
        /// <summary>
        /// 返回JObject中对应的decimal类型值 默认返回0M
        /// </summary>
        /// <example>
        ///jObj.VDecimal("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static decimal VDecimal(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToDecimal(jVal.Value);
            }
            return 0;
        }
        /// <summary>
        /// 返回JObject中对应的bool类型值 默认返回false
        /// </summary>
        /// <example>
        ///jObj.VBool("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static bool VBool(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToBool(jVal.Value);
            }
            return false;
        }
        /// <summary>
        /// 返回JObject中对应的DateTime类型值 默认返回DateTime.MinValue
        /// </summary>
        /// <example>
        ///jObj.VDate("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static DateTime VDate(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToDateTime(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的int类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VNInt("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static int? VNInt(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToNInt(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的int64类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VNInt64("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static long? VNInt64(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToNLong(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的decimal类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VNDecimal("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static decimal? VNDecimal(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToNDecimal(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的bool类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VNBool("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static bool? VNBool(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToNBool(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的DateTime类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VNDate("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static DateTime? VNDate(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToNDateTime(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的string类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VStr("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static string VStr(this JObject jObj, params string[] props)
        {
            if (jObj.Prop(props) is JValue jVal)
            {
                return VHelper.ToString(jVal.Value);
            }
            return default;
        }
        /// <summary>
        /// 返回JObject中对应的byte[]类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VBytes("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static byte[] VBytes(this JObject jObj, params string[] props)
        {
            // The string is decoded as Base64, so text that is not valid Base64 throws
            // FormatException; an empty string gives null.
            if (jObj.Prop(props) is JValue jVal)
            {
                var ssData = VHelper.ToString(jVal.Value);
                if (ssData.IsNotEmpty())
                {
                    return Convert.FromBase64String(ssData);
                }
            }
            return null;
        }
        /// <summary>
        /// 返回JObject中对应的JObject类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VObject("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static JObject VObject(this JObject jObj, params string[] props)
        {
            return jObj.Prop(props) as JObject;
        }
        /// <summary>
        /// 返回JObject中对应的JArray类型值 默认返回null
        /// </summary>
        /// <example>
        ///jObj.VArray("propName1","propName2")
        /// </example>
        /// <param name="jObj">顶层JObject</param>
        /// <param name="props">属性链</param>
        /// <returns></returns>
        public static JArray VArray(this JObject jObj, params string[] props)
        {
            return jObj.Prop(props) as JArray;
        }
        /// <summary>
        /// 当值不为空时，设置JObject中指定属性
        /// </summary>
        /// <example>
        ///jObj.NotNullSet("propName1","propValue1")
        /// </example>
        /// <param name="jObj">JObject</param>
        /// <param name="propName">属性名称</param>
        /// <param name="propVal">属性值</param>
        public static void NotNullSet(this JObject jObj, string propName, object propVal)
        {

            // Null and empty strings are skipped; any other value, even 0 or false, is written.
            bool isNotEmpty = false;
            if (propVal != null)
            {
                if (propVal.GetType() == typeof(string))
                {
                    isNotEmpty = !string.IsNullOrEmpty((string)propVal);
                }
                else
                {
                    isNotEmpty = true;
                }
            }
            if (isNotEmpty)
            {
                jObj.Set(propName, propVal);
            }

        }
        /// <summary>
        /// 设置JObject中指定属性
        /// </summary>
        /// <example>
        ///jObj.Set("propName1","propValue1")
        /// </example>
        /// <param name="jObj">JObject</param>
        /// <param name="propName">属性名称</param>
        /// <param name="propVal">属性值</param>
        public static void Set(this JObject jObj, string propName, object propVal)
        {
            // Tokens are attached as they are, so objects and arrays can be nested without being
            // wrapped.
            if (propVal is JToken propToken)
            {
                jObj[propName] = propToken;
                return;
            }
            // A decimal with no fraction is written as a long, for example 5.00 becomes 5, so the
            // JSON holds no trailing ".0"; other decimals become double and may lose precision
            // past about 15 digits.
            if (propVal != null && propVal.GetType() == typeof(decimal))
            {
                var d = (decimal)propVal;
                if (Math.Floor(d) == d)
                {
                    propVal = Convert.ToInt64(d);
                }
                else
                {
                    propVal = Convert.ToDouble(d);
                }
            }
            jObj[propName] = new JValue(propVal);
        }
    }
}
