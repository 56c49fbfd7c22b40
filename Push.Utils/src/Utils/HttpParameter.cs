/*
 * Holds one named HTTP parameter: the name is fixed at construction and the value can change
 * later. HttpParameters builds its name index on the fact that Name never changes.
 */
namespace Push.Utils
{
    /// <summary>Http参数项</summary>
    public class HttpParameter
    {
        /// <summary>构造函数</summary>
        /// <param name="name">名称</param>
        public HttpParameter(string name) : this(name, null)
        {
        }

        /// <summary>构造函数</summary>
        /// <param name="name">名称</param>
        /// <param name="value">值</param>
        public HttpParameter(string name, string? value)
        {
            // Empty names are handed to Throw.ArguNull. The one-argument constructor leaves Value
            // null.
            if (name.IsEmpty()) Throw.ArguNull(nameof(name));

            Name = name;
            Value = value;
        }

        /// <summary>名称</summary>
        public string Name { get; }

        /// <summary>值</summary>
        public string? Value { get; set; }
    }
}
