// Stand-in for the ERP's export API: answers 037's IApiDoExport calls from the MariaDB database it is pointed at.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using Push.Data;
using Push.Export;
using Push.Utils;

namespace ExportApi
{
    /// <summary>
    /// Every base table of the database is one export table (fields from information_schema). The export's parameters
    /// make the split table (one row, one column per parameter); a table with a column of every parameter's name is
    /// exported in parts, filtered on those columns. Tables travel as Base64 of gzipped DataTable XML with its schema.
    /// </summary>
    public class DoExportService : IDoExportService
    {
        public DoExportTblInfo[] GetTbls(DoExportInfo doExport)
        {
            var tables = Query("SELECT TABLE_NAME, TABLE_COMMENT FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME", null);
            var columns = Query("SELECT TABLE_NAME, COLUMN_NAME, COLUMN_COMMENT, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, COLUMN_KEY FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() ORDER BY TABLE_NAME, ORDINAL_POSITION", null);
            string[] paramNames = (doExport.Params ?? new DoExportParamInfo[0]).Select(p => p.ParamName).ToArray();
            var list = new List<DoExportTblInfo>();
            foreach (DataRow t in tables.Rows)
            {
                string name = (string)t["TABLE_NAME"];
                var fields = columns.Rows.Cast<DataRow>().Where(c => (string)c["TABLE_NAME"] == name).Select(c => new DoExportTblFieldInfo
                {
                    FieldName = (string)c["COLUMN_NAME"],
                    FieldDesc = c["COLUMN_COMMENT"] as string,
                    DataType = (string)c["DATA_TYPE"],
                    FieldType = ToDType((string)c["DATA_TYPE"]),
                    Length = c["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? (int?)null : (int)Math.Min(Convert.ToInt64(c["CHARACTER_MAXIMUM_LENGTH"]), int.MaxValue),
                    IsKey = (string)c["COLUMN_KEY"] == "PRI"
                }).ToArray();
                string desc = t["TABLE_COMMENT"] as string;
                list.Add(new DoExportTblInfo
                {
                    TableName = name,
                    TableDesc = string.IsNullOrEmpty(desc) ? name : desc,
                    UseSplit = paramNames.Length > 0 && paramNames.All(p => fields.Any(f => string.Equals(f.FieldName, p, StringComparison.OrdinalIgnoreCase))),
                    Fields = fields
                });
            }
            return list.ToArray();
        }

        public string GetSplit(DoExportInfo doExport)
        {
            var split = new DataTable("Split");
            var ps = doExport.Params ?? new DoExportParamInfo[0];
            foreach (var p in ps) split.Columns.Add(p.ParamName, typeof(string));
            if (ps.Length > 0) split.Rows.Add(ps.Select(p => (object)p.ParamValue).ToArray());
            return Pack(split);
        }

        public string GetData(DoExportInfo doExport, string table)
        {
            return Pack(Query("SELECT * FROM `" + CheckTable(doExport, table).TableName + "`", null, table));
        }

        public string GetPartData(DoExportInfo doExport, string table, Dictionary<string, object> splits)
        {
            var tbl = CheckTable(doExport, table);
            var where = new List<string>();
            var values = new List<object>();
            foreach (var kv in splits)
            {
                var field = tbl.Fields.FirstOrDefault(f => string.Equals(f.FieldName, kv.Key, StringComparison.OrdinalIgnoreCase));
                if (field == null) throw new Push.Core.WarnException(9000002, "表[" + table + "]没有字段[" + kv.Key + "]");
                where.Add("`" + field.FieldName + "` = @p" + values.Count);
                values.Add(kv.Value);
            }
            string sql = "SELECT * FROM `" + tbl.TableName + "`" + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "");
            return Pack(Query(sql, values.ToArray(), table));
        }

        public void WriteLog(DoExportInfo doExport, bool success, string log, double seconds)
        {
            ExportApiServer.AddLog(new ExportLog { ExportGuid = doExport.ExportGuid, Success = success, Log = log, Seconds = seconds });
        }

        private DoExportTblInfo CheckTable(DoExportInfo doExport, string table)
        {
            var tbl = GetTbls(doExport).FirstOrDefault(t => string.Equals(t.TableName, table, StringComparison.OrdinalIgnoreCase));
            if (tbl == null) throw new Push.Core.WarnException(9000001, "表[" + table + "]不存在");
            return tbl;
        }

        private static DataTable Query(string sql, object[] values, string tableName = "Table")
        {
            using (var conn = new MySql.Data.MySqlClient.MySqlConnection(ExportApiServer.ConnectionString))
            using (var cmd = new MySqlCommand(sql, conn))
            {
                for (int i = 0; values != null && i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                var data = new DataTable(tableName);
                new MySqlDataAdapter(cmd).Fill(data);
                return data;
            }
        }

        private static string Pack(DataTable table)
        {
            using (var stream = new MemoryStream())
            {
                table.WriteXml(stream, XmlWriteMode.WriteSchema);
                return Convert.ToBase64String(GZip.Compress(stream.ToArray()));
            }
        }

        private static DType ToDType(string dataType)
        {
            switch (dataType.ToLowerInvariant())
            {
                case "int": case "mediumint": return DType.Int;
                case "bigint": return DType.BigInt;
                case "smallint": return DType.SmallInt;
                case "tinyint": return DType.TinyInt;
                case "decimal": case "numeric": case "double": case "float": return DType.Decimal;
                case "datetime": case "timestamp": case "date": return DType.DateTime;
                case "char": return DType.NChar;
                case "varchar": return DType.NVarChar;
                case "text": case "mediumtext": case "longtext": case "tinytext": return DType.Text;
                case "blob": case "mediumblob": case "longblob": case "varbinary": case "binary": return DType.Image;
                default: return DType.NVarChar;
            }
        }
    }

    /// <summary>
    /// One WriteLog call: how an export ended.
    /// </summary>
    public class ExportLog
    {
        public string ExportGuid { get; set; }
        public bool Success { get; set; }
        public string Log { get; set; }
        public double Seconds { get; set; }
    }
}
