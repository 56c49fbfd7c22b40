/*
 * Resolves macros from the public readable properties of any object, ignoring case in the name.
 * Matching properties are found once by reflection at construction, while each Parse reads the
 * property fresh, so the value always reflects the object's current state.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Push.Utils
{
    /// <summary>值对象读取器</summary>
    public class MacroVObjectReader : IMacroValueReader
    {
        /// <summary>
        /// Maps an upper-cased property name to its PropertyInfo; a null object leaves the map
        /// empty, so CanParse is always false.
        /// </summary>
        private readonly Dictionary<string, PropertyInfo> hashProps;

        /// <summary>构造函数</summary>
        /// <param name="vObj">值对象</param>
        public MacroVObjectReader(object? vObj)
            : this(null, vObj)
        {
        }

        /// <summary>构造函数</summary>
        /// <param name="category">分类</param>
        /// <param name="vObj">值对象</param>
        public MacroVObjectReader(string? category, object? vObj)
        {
            Category = category;
            VObject = vObj;
            hashProps = new Dictionary<string, PropertyInfo>();

            if (VObject is not null)
            {
                var typeProps = VObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                foreach (var prop in typeProps)
                {
                    // Indexers are skipped because they cannot be read without index arguments,
                    // and write-only properties are skipped because they have no getter.
                    if (prop.CanRead && prop.GetIndexParameters().Length == 0)
                    {
                        string key = ToUpper(prop.Name);
                        // Properties whose names differ only in case, or a hidden property and the
                        // one that hides it, keep whichever GetProperties lists first.
                        if (!hashProps.ContainsKey(key))
                        {
                            hashProps.Add(key, prop);
                        }
                    }
                }
            }
        }

        /// <summary>值对象</summary>
        public object? VObject { get; private set; }

        /// <summary>分类</summary>
        public string? Category { get; private set; }

        /// <summary>是否可解析</summary>
        /// <param name="macro">宏项</param>
        /// <returns>返回可解析？</returns>
        public bool CanParse(MacroItem macro)
        {
            string key = ToUpper(macro.Name);

            return hashProps.ContainsKey(key);
        }

        /// <summary>解析宏项</summary>
        /// <param name="macro">宏项</param>
        /// <returns>返回值</returns>
        public object? Parse(MacroItem macro)
        {
            string key = ToUpper(macro.Name);

            // Reads the live value through reflection; an exception thrown by the getter comes
            // back wrapped in TargetInvocationException.
            return hashProps[key].GetValue(VObject, null);
        }

        /// <summary>获取转大写的键</summary>
        /// <param name="key">键名</param>
        /// <returns>返回大写的键</returns>
        protected string ToUpper(string key)
        {
            return string.Format("{0}", key).ToUpper();
        }
    }
}
