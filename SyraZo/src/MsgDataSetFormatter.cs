/*
 * Converts a DataSet to and from MessagePack as a map of three parallel arrays: table names,
 * per-table column name and type pairs, and per-table row value arrays. Serialize walks the tables
 * in index order and Deserialize rebuilds them in that same order. Entry i of each array must
 * therefore describe the same table. MsgSerializer registers this formatter, so any DataSet inside
 * a serialized object takes this path.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyraZo
{
    public class MsgDataSetFormatter : IMessagePackFormatter<DataSet>
    {
        public void Serialize(ref MessagePackWriter writer, DataSet value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
            }
            else
            {
                // All three arrays are indexed by table position. For tables A and B, TableNames
                // is [A, B], Columns is [colsA, colsB] and Rows is [rowsA, rowsB].
                var tabelNames = new string[value.Tables.Count];
                var cols = new List<string[][]>();
                var rows = new List<object[][]>();
                for (var ti = 0; ti < value.Tables.Count; ti++)
                {
                    var dt = value.Tables[ti];
                    tabelNames[ti] = dt.TableName;
                    // Each column becomes [name, full type name], such as ["Id", "System.Int32"].
                    // Deserialize resolves that name with Type.GetType, which finds core library
                    // types by full name alone.
                    var colsnames = dt.Columns
                        .Cast<DataColumn>()
                        .Select(c => new string[] { c.ColumnName, c.DataType.FullName })
                        .ToArray();
                    var _rows = new List<object[]>();
                    for (var ri = 0; ri < dt.Rows.Count; ri++)
                    {
                        var dr = dt.Rows[ri];
                        var drs = new object[dt.Columns.Count];
                        for (var ci = 0; ci < dt.Columns.Count; ci++)
                        {
                            // DBNull is stored as null so it is written as nil. Deserialize maps
                            // null back to DBNull.Value, so an empty cell survives the round trip.
                            drs[ci] = dr[ci] == System.DBNull.Value ? null : dr[ci];
                        }
                        _rows.Add(drs);
                    }
                    cols.Add(colsnames.ToArray());
                    rows.Add(_rows.ToArray());
                }

                // The count 3 must match the three key and value pairs written below, because the
                // reader takes exactly that many pairs.
                writer.WriteMapHeader(3);//set field count
                writer.Write("TableNames");//name
                options.Resolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, tabelNames, options);
                writer.Write("Columns");//name
                options.Resolver.GetFormatterWithVerify<string[][][]>().Serialize(ref writer, cols.ToArray(), options);
                writer.Write("Rows");//name
                // Cells are written through the object formatter, so each carries only its runtime
                // value. Column types travel separately in Columns.
                options.Resolver.GetFormatterWithVerify<object[][][]>().Serialize(ref writer, rows.ToArray(), options);
             

            }
        }

        public DataSet Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            // A nil in place of the map yields a null DataSet, matching the null branch in
            // Serialize.
            if (reader.TryReadNil()) return null;
            var formatterResolver = options.Resolver;

            string[] tableNames = null;
            string[][][] cols = null;
            object[][][] rows = null;

            // Entries are matched by key name, so the three pairs may arrive in any order.
            var length = reader.ReadMapHeader();

            for (var i = 0; i < length; i++)
            {
                var propertyName = reader.ReadString();
                switch (propertyName)
                {
                    case "TableNames":
                        {
                            tableNames = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                            break;
                        }
                    case "Columns":
                        {
                            cols = formatterResolver.GetFormatterWithVerify<string[][][]>().Deserialize(ref reader, options);
                            break;
                        }
                    case "Rows":
                        {
                            rows = formatterResolver.GetFormatterWithVerify<object[][][]>().Deserialize(ref reader, options);
                            break;
                        }
                    default:
                        {
                            // The value of an unknown key is read and discarded so that the next
                            // ReadString starts at the following key.
                            formatterResolver.GetFormatterWithVerify<object>().Deserialize(ref reader, options);
                            break;
                        }
                }
            }
            var value = new DataSet();
            // All three keys must be present. An absent TableNames, Columns or Rows leaves its
            // array null, and indexing it here throws.
            for (var ti = 0; ti < tableNames.Length; ti++)
            {
                var dt = new DataTable(tableNames[ti]);
                var _cols = cols[ti];
                var _rows = rows[ti];

                foreach (var _col in _cols)
                    dt.Columns.Add(_col[0], Type.GetType(_col[1]));
                foreach (var _row in _rows)
                {
                    var dr = dt.NewRow();
                    // The loop runs to the column count and reads cells by position. Every row
                    // array needs at least that many entries, or indexing it throws
                    // IndexOutOfRangeException.
                    for (var ri = 0; ri < _cols.Length; ri++)
                        dr[ri] = _row[ri] ?? System.DBNull.Value;
                    dt.Rows.Add(dr);
                }
                value.Tables.Add(dt);
            }

            return value;
        }
    }
}
