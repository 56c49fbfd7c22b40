/*
 * Creates temporary tables shaped like model tables, fills them from records and drops them on
 * Dispose. NewTable copies a model table's columns, all made nullable, into a create statement for
 * "#" plus the table ID and remembers that ID. Insert groups records' rows by table and writes
 * only the groups whose table was created earlier. Dispose drops each remembered table. Each step
 * runs in its own TransactionQuery on the table's config key, so the intended order is NewTable,
 * then Insert, then Dispose, best kept in a using block.
 */
using System;
using System.Collections.Generic;
using Push.Data;
using Push.Data.Query;
using Push.Data.Mapping;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
	public class SQLTemp : IDisposable
	{
		/// <summary>
		/// Holds the IDs passed to NewTable, in order. Insert checks against this list and Dispose
		/// drops each entry, and a repeated NewTable call adds a duplicate entry.
		/// </summary>
		private List<string> listTables;
		public SQLTemp()
		{
			listTables = new List<string>();
		}
		public void NewTable(string tableId)
		{
			var table = DbModel.GetTable(tableId);
			var sqlColumns = new List<SqlColumn>();
			foreach(DbColumn column in table.Columns)
			{
				var c = new SqlColumn();
				c.Name = column.Name;
				c.Type = column.Type;
				c.Size = column.Size;
				// Every column is made nullable, so inserted rows need not fill columns the model
				// table would require.
				c.Nullable = true;
				sqlColumns.Add(c);
			}
			DbManager.TransactionQuery(table.ConfigKey, (dbConn) =>
			{
				// The temp table name is "#" plus the table ID; for example, ID "Doc1" gives
				// "#Doc1".
				var sql = DbHelper.GetSqlBuilder(dbConn.Provider).CreateTempTable("#" + tableId, sqlColumns.ToArray());
				dbConn.ExecuteNonQuery(new DbCommand() { CommandText = sql });
			});
			listTables.Add(tableId);
		}

		public void Insert(object data)
		{
			var macroTables = new List<MacroRecordTable>();
			// Accepts a single RecordInfo or an object array. Array items that are not RecordInfo
			// are skipped, and any other input inserts nothing.
			if (data is RecordInfo)
			{
				FillMacroTables(data as RecordInfo, macroTables);
			}
			else if (data is object[])
			{
				(data as object[]).ForEach((obj) =>
				{
					if (obj is RecordInfo)
					{
						FillMacroTables(obj as RecordInfo, macroTables);
					}
				});
			}

			foreach(var table in macroTables)
			{
				// Groups for tables never created through NewTable, and empty groups, are skipped
				// without error.
				if (listTables.Contains(table.TableID) && table.Array.Length > 0)
				{
					var tb = DbModel.GetTable(table.TableID);
					DbManager.TransactionQuery(tb.ConfigKey, (dbConn) =>
					{
						var sqlBuilder = DbHelper.GetSqlBuilder(dbConn.Provider);
						foreach(var info in table.Array)
						{
							// The mapping is built for each row from that row's runtime type.
							var mapParameter = new MapParameter(info.GetType());
							var dbInsertBuilder = new DbInsertBuilder(mapParameter.Schema, mapParameter.Parameters, mapParameter.Fmt);
							mapParameter.Fmt.TableRenamed = false;
							mapParameter.Fmt.IgnoreInvalid = false;
							var query = dbInsertBuilder.Build(info);
							var command = mapParameter.BuildCommand(query);
							// The generated SQL names the model table, so its exact "Insert Into
							// <Name>" text is replaced with the provider's name for the temp
							// table. string.Replace is exact and case-sensitive, so this depends
							// on the builder emitting that text as written.
							command.CommandText = command.CommandText.Replace(string.Format("Insert Into {0}", tb.Name), string.Format("Insert Into {0}", sqlBuilder.CalcTableName("#" + table.TableID)));
							dbConn.ExecuteNonQuery(command);
						}
					});
				}
			}
		}

		/// <summary>
		/// Builds the record's macro form and merges its record tables into the list by table ID,
		/// compared with IsEqual. The first table seen for an ID is added as it is, and later
		/// tables with that ID append their rows to that first table object.
		/// </summary>
		protected void FillMacroTables(RecordInfo info, List<MacroRecordTable> macroTables)
		{
			var macroInfo = InfoHelper.BuildMacro(info);
			foreach (var table in macroInfo.Tables)
			{
				if (table is MacroRecordTable)
				{
					var mTable = table as MacroRecordTable;
					var findTable = macroTables.Find(x => x.TableID.IsEqual(table.TableID));
					if (findTable != null)
					{
						mTable.Array.ForEach(sInfo =>
						{
							findTable.AddInfo(sInfo);
						});
					}
					else
					{
						macroTables.Add(mTable);
					}
				}
			}
		}

		public void Dispose()
		{
			// Drops each table named by NewTable, each in its own TransactionQuery. If one drop
			// throws, the loop stops and the remaining tables are not dropped.
			foreach(var tableId in listTables)
			{
				var table = DbModel.GetTable(tableId);
				DbManager.TransactionQuery(table.ConfigKey, (dbConn) =>
				{
					var sql = DbHelper.GetSqlBuilder(dbConn.Provider).DropTable("#" + tableId);
					dbConn.ExecuteNonQuery(new DbCommand() { CommandText = sql });
				});
			}
		}
	}
}
