/*
 * Answers macro lookups against a single record, reporting TableID as its category and reading
 * values by name.
 */
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// Info 类型的宏解释器（实现 IMacroValueReader 接口）
    /// </summary>
    public class MacroRecordInfo : IMacroValueReader
    {
        public MacroRecordInfo(string tableId, RecordInfo info)
        {
            TableID = tableId;
            Info = info;
        }

        public string TableID
        {
            get;
            private set;
        }

        public RecordInfo Info
        {
            get;
            private set;
        }

        #region IMacroValueReader 成员
        string IMacroValueReader.Category
        {
            get
            {
                return TableID;
            }
        }

        public bool CanParse(MacroItem macro)
        {
            string name = macro.Name;

            // Requires a non-empty name, a record, and a schema entry of that name.
            return name.IsNotEmpty() && Info != null && Info.Schema.Exists(name);
        }

        public object Parse(MacroItem macro)
        {
            string name = macro.Name;

            // Assumes CanParse has passed: it reads Info by name with no null or schema check.
            return Info[name];
        }
        #endregion
    }
}
