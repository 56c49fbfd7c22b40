/*
 * Serializable input for filling a workbook from a template: the template bytes and a list of
 * sheet entries, each with a title, a DataTable, and a first row index and first column index.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SyraZo {
    [Serializable]
    public class ExcelSheetData {

        /// <summary>
        /// Excel的模板
        /// </summary>
        public byte[] Templete { get; set; }

        /// <summary>
        /// 多表格数据
        /// </summary>
        public List<SingleExcelSheetData> Datas { get; set; }
    }

    [Serializable]
    public class SingleExcelSheetData {

        public int FirstRowIndex { get; set; }

        public int FirstColumnIndex { get; set; }

        /// <summary>
        /// 表格名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 表格数据
        /// </summary>
        public DataTable Data { get; set; }
    }

}
