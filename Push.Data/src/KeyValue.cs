using System;
using System.Xml.Serialization;
using Push.Core;
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// 表示列名以及对应的值。
    /// </summary>
    [Serializable]
    public class KeyValue
    {
        /// <summary>
        /// 初始化<see cref="KeyValue"/>类的新实例。
        /// </summary>
        /// <param name="key">列名。</param>
        /// <param name="value">列值。</param>
        /// <exception cref="ArgumentNullException"><paramref name="key"/>参数为<see langword="null"/>。</exception>
        public KeyValue(string key, object value)
        {
            if (key.IsEmpty())
                Throw.ArguNull("key");

            Key = key;
            Value = value;
        }

        /// <summary>
        /// 获得列名。
        /// </summary>
        public string Key
        {
            get;
        }

        /// <summary>
        /// 获得或设置列值。
        /// </summary>
        public object Value
        {
            get;
            set;
        }

        /// <summary>
        /// 返回表示当前对象的字符串。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(102024001), Key, Value);
        }
    }
}
