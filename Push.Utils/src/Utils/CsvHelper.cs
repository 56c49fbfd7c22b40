/*
 * Static entry points that run whole inputs through CsvReader and CsvWriter. The Read overloads
 * call CsvReader.Read until it returns false and collect each Row into an array. The Write
 * overloads hand the rows to CsvWriter one at a time.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Push.Utils
{
    public class CsvHelper {
        /// <summary>
        /// 读取文件
        /// </summary>
        public static CsvRow[] Read(string fileName, Encoding encoding) {
            List<CsvRow> listRows = new List<CsvRow>();
            // FileShare.ReadWrite lets the file be read while another handle still has it open for
            // writing.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                using (StreamReader sr = new StreamReader(fs, encoding)) {
                    using (CsvReader m = new CsvReader(sr)) {
                        while (m.Read()) {
                            listRows.Add(m.Row);
                        }
                    }
                }
            }
            return listRows.ToArray();
        }
        /// <summary>
        /// Empty content yields an empty array, because the first Read sees Peek() return -1.
        /// </summary>
        public static CsvRow[] Read(string fileContent) {
            List<CsvRow> listRows = new List<CsvRow>();
            using (StringReader sw = new StringReader(fileContent)) {
                using (CsvReader m = new CsvReader(sw)) {
                    while (m.Read()) {
                        listRows.Add(m.Row);
                    }
                }
            }
            return listRows.ToArray();
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        public static void Write(string fileName, CsvRow[] listRows, Encoding encoding) {
            // FileMode.CreateNew throws an IOException if the file already exists, so this never
            // overwrites a file.
            using (FileStream fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write)) {
                using (StreamWriter sw = new StreamWriter(fs, encoding)) {
                    using (CsvWriter m = new CsvWriter(sw)) {
                        foreach (CsvRow row in listRows) {
                            m.Write(row);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rows are appended after whatever the builder already holds, and each row ends with the
        /// writer's line terminator.
        /// </summary>
        public static void Write(StringBuilder builder, CsvRow[] listRows) {
            using (StringWriter sw = new StringWriter(builder))
            using (CsvWriter m = new CsvWriter(sw)) {
                foreach (CsvRow row in listRows) {
                    m.Write(row);
                }
            }
        }
    }
}
