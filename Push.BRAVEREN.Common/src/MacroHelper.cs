/*
 * Packs DataSets, DataTables, records, collections, rows, dictionaries and query parameters into a
 * MacroData so the model can resolve macros at run time. AsTable and AsValue first flatten their
 * arguments, then pass each item to AddTable or AddValue, which pick a reader by the item's
 * runtime type, and finally append the system parameters. Tables go to data.Tables and single
 * objects to data.Values. Several value overloads register an object twice, under its own name and
 * under the empty name used for the default object.
 */
using Push.Core;
using Push.Data;
using Push.Data.Query;
using Push.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Push.BRAVEREN.Common
{
    public static class MacroHelper
    {
        /// <summary>
        /// 将各种数据转换成MacroData, 方便传递给模型执行执行时解析. 数据类型可以为:DataSet/DataTable/RecordInfo/IRecord/IList
        /// </summary>
        /// <param name="listDatas"></param>
        /// <returns></returns>
        public static MacroData AsTable(params object[] listDatas)
        {
            var data = new MacroData();

            listDatas = ToObjList(listDatas);

            listDatas.ForEach(d =>
            {
                AddTable(data, d);
            });

            data.AddSystemParameters();

            return data;
        }

        /// <summary>
        /// 添加表数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static void AddTable(this MacroData data, object d)
        {
            // Each table of a DataSet, and a DataTable itself, also exposes its first row as a
            // value so macros can read single fields. A RecordInfo is added both as table and as
            // value, a collection only as a table, and any other type, including null, is ignored.
            if (d is DataSet)
            {
                foreach (DataTable dt in (d as DataSet).Tables)
                {
                    data.AddTable(dt);
                    if (dt.Rows.Count > 0)
                        data.AddValue(dt.Rows[0]);
                }
            }
            else if (d is DataTable)
            {
                data.AddTable(d as DataTable);
                if ((d as DataTable).Rows.Count > 0)
                    data.AddValue((d as DataTable).Rows[0]);
            }
            else if (d is RecordInfo)
            {
                data.AddTable(d as RecordInfo);
                data.AddValue(d as RecordInfo);
            }
            else if (d is ICollection)
            {
                data.AddTable(d as ICollection);
            }
        }

        /// <summary>
        /// Flattens one level: an object[] argument contributes its elements, null arguments are
        /// dropped, and nested nulls remain to be ignored later. E.g. (a, null, new object[] { b,
        /// null }) gives [a, b, null].
        /// </summary>
        private static object[] ToObjList(params object[] listDatas)
        {
            var listObjs = new List<object>();
            listDatas.ForEach(d =>
            {
                if (d != null)
                {
                    var x = d as object[];
                    if (x != null)
                    {
                        listObjs.AddRange(x);
                    }
                    else
                        listObjs.Add(d);
                }
            });

            return listObjs.ToArray();
        }

        public static MacroData AddTable(this MacroData data, DataTable dataTable)
        {
            // The reader is named after TableName, so an unnamed DataTable gets an empty table
            // name.
            data.Tables.Add(new MacroDataTableReader(dataTable.TableName, dataTable));
            return data;
        }

        /// <summary>
        /// 添加表数据
        /// </summary>
        public static MacroData AddTable(this MacroData data, RecordInfo info)
        {
            // InfoHelper.BuildMacro converts the record into record tables, which are merged one
            // by one.
            foreach (MacroRecordTable iTable in InfoHelper.BuildMacro(info).Tables)
                AddTable(data, iTable);
            return data;
        }

        /// <summary>
        /// 添加表数据
        /// </summary>
        public static MacroData AddTable(this MacroData data, ICollection infoList)
        {
            foreach (MacroRecordTable iTable in InfoHelper.BuildMacro(infoList).Tables)
                AddTable(data, iTable);
            return data;
        }

        private static void AddTable(MacroData data, MacroRecordTable iTable)
        {
            // Tables are merged by TableID. The records of an incoming table are appended to an
            // existing MacroRecordTable with the same ID. When the existing entry with that ID is
            // another reader type, the incoming records are dropped. Otherwise the table is added
            // as new.
            int index = data.Tables.FindIndex(t => t.TableID.IsEqual(iTable.TableID));
            if (index != -1)
            {
                var mTable = data.Tables[index] as MacroRecordTable;
                if (mTable != null)
                {
                    iTable.Array.ForEach(x => mTable.AddInfo(x));
                }
            }
            else
            {
                data.Tables.Add(iTable);
            }
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AsValue(params object[] listDatas)
        {
            var data = new MacroData();

            listDatas = ToObjList(listDatas);

            listDatas.ForEach(d =>
            {
                AddValue(data, d);
            });

            data.AddSystemParameters();

            return data;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, object d)
        {
            if (d != null)
            {
                if (d is RecordInfo)
                    AddValue(data, d as RecordInfo);
                else if (d is DataRow)
                    AddValue(data, d as DataRow);
                else if (d is QueryParameters)
                    AddValue(data, d as QueryParameters);
                else if (d is Dictionary<string, object>)
                    AddValue(data, d as Dictionary<string, object>);
                else
                {
                    // Any other object is wrapped as a plain object reader under its runtime type
                    // name, e.g. "Order" for an Order instance, and again under the empty name. A
                    // DataTable passed here also lands in this branch.
                    data.Values.Add(new MacroVObjectReader(d.GetType().Name, d));
                    data.Values.Add(new MacroVObjectReader(string.Empty, d));
                }
            }
            return data;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, RecordInfo info)
        {
            // The record is named by its computed table ID only when one exists, while the unnamed
            // entry is added either way.
            var tableId = InfoHelper.CalcTableID(info);

            if (tableId.IsNotEmpty())
                data.Values.Add(new MacroRecordInfo(tableId, info));

            //默认对象实现
            data.Values.Add(new MacroRecordInfo(string.Empty, info));

            return data;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, DataTable dataTable)
        {
            // Only the first row is used, and an empty table adds nothing.
            if (dataTable.Rows.Count > 0)
                return AddValue(data, dataTable.Rows[0]);

            return data;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, DataRow dataRow)
        {
            var tableName = dataRow.Table.TableName;

            if (tableName.IsNotEmpty())
            {
                data.Values.Add(new MacroDataRowReader(tableName, dataRow));
            }

            //默认对象实现
            data.Values.Add(new MacroDataRowReader(string.Empty, dataRow));

            return data;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, Dictionary<string, object> hashValues)
        {
            data.Values.Add(new MacroDictionaryReader(string.Empty, hashValues));
            return data;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, QueryParameters parameters)
        {
            // Parameter names get an "@" prefix, e.g. Name "UserId" becomes "@UserId". Two
            // parameters with the same name make Dictionary.Add throw ArgumentException.
            var hashValues = new Dictionary<string, object>();
            foreach (IParameter p in parameters)
                hashValues.Add("@" + p.Name, p.Value);

            data.Values.Add(new MacroDictionaryReader(string.Empty, hashValues));
            return data;
        }

        /// <summary>
        /// 添加表对象
        /// </summary>
        public static MacroData AddValue(this MacroData data, string tableId, Dictionary<string, object> hashValues)
        {
            // Unlike the single-argument dictionary overload, this registers the values under the
            // given table ID only.
            data.Values.Add(new MacroDictionaryReader(tableId, hashValues));
            return data;
        }

        /// <summary>
        /// System parameters from SQLHelper are keyed with the same "@" prefix and wrapped in their
        /// own MacroSystemParameters reader. AsTable and AsValue call this after all user data, so
        /// these entries come last in Values.
        /// </summary>
        public static MacroData AddSystemParameters(this MacroData data)
        {
            var hashValues = new Dictionary<string, object>();

            foreach (IParameter p in SQLHelper.GetSystemParameters())
                hashValues.Add("@" + p.Name, p.Value);

            data.Values.Add(new MacroSystemParameters(hashValues));
            return data;
        }
    }
}
