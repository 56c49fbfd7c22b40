/*
 * Holds the character rules that Charsets applies, as type-class names plus included and excluded
 * characters, with one set for identifiers and one for names. Each setter does not assign
 * directly: it passes a lambda that writes the backing field to BaseConfig's TryUpdate.
 */
using Push.Core;

namespace Push.Data.Record
{
    /// <summary>
    /// 字符集配置
    /// </summary>
    public class CharsetsSettings : BaseConfig
    {
        /// <summary>
        /// Charsets.InTypes recognises the names Number, Letter, Lower, Upper, Space and Chinese.
        /// Any other entry never matches a character.
        /// </summary>
        private string[] idTypes;
        /// <summary>
        /// ID类型
        /// </summary>
        public string[] IDTypes
        {
            get => this.idTypes;
            set => base.TryUpdate(() => this.idTypes = value);
        }

        /// <summary>
        /// Characters allowed in an identifier even when no listed type covers them.
        /// </summary>
        private char[] idIncludes;
        /// <summary>
        /// ID内含
        /// </summary>
        public char[] IDIncludes
        {
            get => this.idIncludes;
            set => base.TryUpdate(() => this.idIncludes = value);
        }

        /// <summary>
        /// Characters rejected in an identifier even when a type or IDIncludes allows them.
        /// </summary>
        private char[] idExcludes;
        /// <summary>
        /// ID内排
        /// </summary>
        public char[] IDExcludes
        {
            get => this.idExcludes;
            set => base.TryUpdate(() => this.idExcludes = value);
        }

        private string[] nameTypes;
        /// <summary>
        /// 名称类型
        /// </summary>
        public string[] NameTypes
        {
            get => this.nameTypes;
            set => base.TryUpdate(() => this.nameTypes = value);
        }

        private char[] nameIncludes;
        /// <summary>
        /// 名称内含
        /// </summary>
        public char[] NameIncludes
        {
            get => this.nameIncludes;
            set => base.TryUpdate(() => this.nameIncludes = value);
        }

        private char[] nameExcludes;
        /// <summary>
        /// 名称内排
        /// </summary>
        public char[] NameExcludes
        {
            get => this.nameExcludes;
            set => base.TryUpdate(() => this.nameExcludes = value);
        }
    }
}
