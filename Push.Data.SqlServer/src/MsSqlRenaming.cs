/*
 * Gives each distinct table a generated alias, T0, T1 and so on, in the order the aliases are
 * first requested. Tables lists them in that same order. Parameter aliases follow the plain naming
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Push.Data.Query;

namespace Push.Data.SqlServer
{
	public class MsSqlRenaming : ISqlNaming
	{
		public MsSqlRenaming()
		{
			this.index = 0;
			this.hashTables = new Hashtable();
			this.listTables = new List<ITable>();
		}

		private int index = 0;
		public string GetAlias(ITable table)
		{
			// The Hashtable key relies on the table's Equals and GetHashCode, so equal tables
			// share one alias.
			if (!hashTables.Contains(table)) {
				string outString = string.Format("T{0}", index++);
				hashTables.Add(table, outString);
				listTables.Add(table);
			}
			return (string)hashTables[table];
		}

		private Hashtable hashTables;
		private List<ITable> listTables;

		public ITable[] Tables
		{
			get { return listTables.ToArray(); }
		}

		public string GetAlias(IParameter pa)
		{
			return pa.Name ?? "";
		}

		/// <summary>
		/// The index parameter shadows the alias counter field, so the counter does not change
		/// here.
		/// </summary>
		public string GetAlias(IParameter pa, int index)
		{
			return string.Format("{0}{1}", pa.Name, index);
		}
	}
}
