/*
 * Holds the read, write and detail modes for a load, plus an inherited field list limiting which
 * tables it touches.
 */
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// 数据载入设置的选项
    /// </summary>
    public class LoadSettings : ByFields
    {
        public LoadSettings()
        {
            Read = LoadRead.All;
            Write = LoadWrite.All;
            Details = LoadDetails.Assign;
        }

        public LoadRead Read
        {
            get;
            set;
        }

        public LoadWrite Write
        {
            get;
            set;
        }

        public LoadDetails Details
        {
            get;
            set;
        }

        /// <summary>
        /// 默认选项
        /// </summary>
        public static LoadSettings Default
        {
            // Returns a fresh instance on each call, so a caller may change it without affecting
            // other callers.
            get
            {
                return new LoadSettings();
            }
        }

        /// <summary>
        /// 指定的表是否有效
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public bool IsValidTable(string tableId)
        {
            // An empty field list allows every table; otherwise a field must name it, e.g. fields
            // on A make A valid and B not.
            if (Fields.IsNotEmpty())
            {
                return Fields.FindItem(f => f.Table.IsEqual(tableId)) != null;
            }
            else return true;
        }
    }
}
