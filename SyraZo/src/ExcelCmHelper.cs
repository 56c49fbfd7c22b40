/*
 * Reads table settings: one method takes the ignore-title row count from multi-line parameter
 * text, and the other maps a DataTable column caption to its ColumnName.
 */
using Push;
using Push.Core;
using System.Data;

namespace SyraZo {

    public class ExcelCmHelper {

        /// <summary>
        /// 取得表格参数中忽略标题的行数
        /// </summary>
        public static int GetPrefixIgnore(string paramValue) {
            var params_ = paramValue.Split(new string[] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var str in params_) {
                if (str.StartsWith("[忽略标题]=")) {
                    // Substring(7) drops the seven-character prefix; the first line whose
                    // remainder parses as an int wins, and if none does, 0 is returned.
                    if (int.TryParse(str.Substring(7), out int result)) {
                        return result;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 从表格中获取对应的列名，未找到返回本身
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="capation"></param>
        /// <returns></returns>
        public static string ParseColumnName(DataTable dataTable, string capation) {
            // The first column whose Caption matches wins; with no match, the caption comes back
            // unchanged.
            foreach (DataColumn column in dataTable.Columns) {
                if (column.Caption.IsEqual(capation)) {
                    return column.ColumnName;
                }
            }
            return capation;
        }
    }
}
