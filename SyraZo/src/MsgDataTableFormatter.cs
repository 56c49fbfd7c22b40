/*
 * Converts a single DataTable to and from MessagePack as a three-entry map. The entries are its
 * name, an array of [column name, full type name] pairs, and an array of row value arrays in
 * column order. It uses the same per-table layout and null handling as MsgDataSetFormatter, and
 * MsgSerializer registers both.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyraZo
{
    public class MsgDataTableFormatter : IMessagePackFormatter<DataTable>
    {
        public void Serialize(ref MessagePackWriter writer, DataTable value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
            }
            else
            {
                // TableName, Columns and Rows follow. The header must count them exactly, so
                // adding a key means raising this number.
                writer.WriteMapHeader(3);//set field count

                writer.Write("TableName");//name
                writer.Write(value.TableName);

                // A decimal column named Price, for example, becomes ["Price", "System.Decimal"].
                var cols = value.Columns
                 .Cast<DataColumn>()
                 .Select(c => new string[] { c.ColumnName, c.DataType.FullName })
                 .ToArray();

                writer.Write("Columns");//name
                options.Resolver.GetFormatterWithVerify<string[][]>().Serialize(ref writer, cols, options);

                var rows = new List<object[]>();
                for (var ri = 0; ri < value.Rows.Count; ri++)
                {
                    var dr = value.Rows[ri];
                    var drs = new object[value.Columns.Count];
                    for (var ci = 0; ci < value.Columns.Count; ci++)
                    {
                        // DBNull cells are written as nil, and Deserialize restores them as
                        // DBNull.Value.
                        drs[ci] = dr[ci] == System.DBNull.Value ? null : dr[ci];
                    }
                    rows.Add(drs);
                }

                writer.Write("Rows");//name
                options.Resolver.GetFormatterWithVerify<object[][]>().Serialize(ref writer, rows.ToArray(), options);
            }
        }

        public DataTable Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            // A nil where the map should be returns null, the counterpart of the null branch in
            // Serialize.
            if (reader.TryReadNil()) return null;
            var formatterResolver = options.Resolver;

            string TableName = null;
            string[][] cols = null;
            object[][] rows = null;

            // Entries are matched by key name, so their order in the stream does not matter.
            var length = reader.ReadMapHeader();

            for (var i = 0; i < length; i++)
            {
                var propertyName = reader.ReadString();
                switch (propertyName)
                {
                 
                    case "TableName":
                        {
                            TableName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            break;
                        }
                    case "Columns":
                        {
                            cols = formatterResolver.GetFormatterWithVerify<string[][]>().Deserialize(ref reader, options);
                            break;
                        }
                    case "Rows":
                        {
                            rows = formatterResolver.GetFormatterWithVerify<object[][]>().Deserialize(ref reader, options);
                            break;
                        }
                    default:
                        {
                            // The value of an unrecognised key is read and dropped so that the
                            // reader stays aligned on the next key.
                            formatterResolver.GetFormatterWithVerify<object>().Deserialize(ref reader, options);
                            break;
                        }
                }
            }
            // Columns and Rows must both have been read. If either is missing, its array stays
            // null and the loops below throw.
            var value = new DataTable(TableName);

            foreach (var _col in cols)
            {
                var col = new DataColumn();
                col.ColumnName = _col[0];
                // Type.GetType resolves the stored full name, and core library names like
                // System.Int32 resolve without an assembly name.
                col.DataType=Type.GetType(_col[1]);
                value.Columns.Add(col);
            }
            foreach (var _row in rows)
            {
                var dr = value.NewRow();
                // Each row must hold at least cols.Length values, which are assigned to columns by
                // position.
                for (var ri = 0; ri < cols.Length; ri++)
                    dr[ri] = _row[ri] ?? System.DBNull.Value;
                value.Rows.Add(dr);
            }

            return value;
        }
    }
}
