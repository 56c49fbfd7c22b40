/*
 * Checks identifiers and names one character at a time against the CharsetsSettings kept in
 * AppConfig. Initialize logs, unregisters any CharsetsSettings and registers the given one, and
 * the Settings getter reads the registered value back on every access. CheckID and CheckName use
 * one rule. A character is allowed if it falls in a listed type class or in the include list, and
 * it is not in the exclude list. Each character that breaks the rule is collected into errChars.
 */
using Push.Core;
using Push.Utils;

namespace Push.Data.Record
{
    /// <summary>
    /// 字符集工具
    /// </summary>
    public class Charsets
    {
        /// <summary>
        /// 字符集配置
        /// </summary>
        public static CharsetsSettings Settings => AppConfig.Get<CharsetsSettings>();

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Initialize(IFlog iLog, CharsetsSettings settings)
        {
            iLog.Info(R.G(102027001, "成功初始化 Push.Data.Record.Charsets"));

            // Clearing before registering leaves only the given settings registered in place of
            // any earlier ones.
            AppConfig.UnRegisterAll<CharsetsSettings>();
            AppConfig.Register<CharsetsSettings>(settings);
        }

        #region 检测标识符

        /// <summary>
        /// 检测标识符
        /// </summary>
        public static bool CheckID(string str, out string errChars)
        {
            bool rtnValue = true;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // A null or empty string passes, with errChars set to an empty string.
            if (!string.IsNullOrEmpty(str))
            {
                foreach (char c in str)
                {
                    // Excludes win over types and includes. With IDTypes {"Letter"} and IDExcludes
                    // {'x'}, 'x' fails and 'a' passes. A character outside every type passes only
                    // if IDIncludes lists it. Settings is read again for every character.
                    if (!(InTypes(c, Settings.IDTypes) || InChars(c, Settings.IDIncludes)) || InChars(c, Settings.IDExcludes))
                    {
                        // Each failing character is appended, repeats included, so "a--b" with '-'
                        // disallowed gives errChars "--".
                        sb.Append(c);
                        rtnValue = false;
                    }
                }
            }

            errChars = sb.ToString();
            return rtnValue;
        }

        // c 是否匹配 字符集
        static bool InChars(char ch, char[] chars)
        {
            // An empty list matches nothing.
            if (chars.IsNotEmpty())
            {
                int index = chars.FindIndex(x => x == ch);
                return index >= 0;
            }

            return false;
        }

        // c 是否匹配 类型集
        static bool InTypes(char ch, string[] types)
        {
            bool rtnValue = false;

            if (types.IsNotEmpty())
            {
                foreach (string type in types)
                {
                    // Once one type matches, the later tests are skipped. Type names are compared
                    // with IsEqual, and a name not among these six never matches.
                    if (!rtnValue) rtnValue = type.IsEqual("Number") && ch >= '0' && ch <= '9'; //数字 (0-9)
                    if (!rtnValue) rtnValue = type.IsEqual("Letter") && ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z')); //字母 (a-z A-Z)
                    if (!rtnValue) rtnValue = type.IsEqual("Lower") && ch >= 'a' && ch <= 'z'; //小写 (a-z)
                    if (!rtnValue) rtnValue = type.IsEqual("Upper") && ch >= 'A' && ch <= 'Z'; //大写 (A-Z)
                    if (!rtnValue) rtnValue = type.IsEqual("Space") && ch == ' '; //空格
                    if (!rtnValue) rtnValue = type.IsEqual("Chinese") && ch >= 0x4E00 && ch <= 0x9FA5; //中文 (0x4E00-0x9FA5)
                }
            }

            return rtnValue;
        }

        #endregion

        #region 检测名称

        /// <summary>
        /// 检测名称
        /// </summary>
        public static bool CheckName(string str, out string errChars)
        {
            bool rtnValue = true;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (!string.IsNullOrEmpty(str))
            {
                foreach (char c in str)
                {
                    // Same rule as CheckID, but it reads NameTypes, NameIncludes and NameExcludes.
                    if (!(InTypes(c, Settings.NameTypes) || InChars(c, Settings.NameIncludes)) || InChars(c, Settings.NameExcludes))
                    {
                        sb.Append(c);
                        rtnValue = false;
                    }
                }
            }

            errChars = sb.ToString();
            return rtnValue;
        }

        #endregion
    }
}
