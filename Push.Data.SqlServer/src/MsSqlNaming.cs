/*
 * Table aliases come from the table itself. Parameter aliases use the name, so "p" with index 2
 * gives "p2".
 */
using Push.Data.Query;

namespace Push.Data.SqlServer
{
	public class MsSqlNaming : ISqlNaming
	{
		public string GetAlias(ITable table)
		{
			return table.Alias;
		}

		public string GetAlias(IParameter pa)
		{
			return pa.Name ?? "";
		}

		public string GetAlias(IParameter pa, int index)
		{
			return string.Format("{0}{1}", pa.Name, index);
		}
	}
}
