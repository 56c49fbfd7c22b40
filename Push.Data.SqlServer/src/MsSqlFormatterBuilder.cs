/*
 * Supplies SQL Server formatting for the MsSql provider, creating a new formatter on each call.
 */
using Push.Data.Query;

namespace Push.Data.SqlServer
{
	public class MsSqlFormatterBuilder : ISqlFormatterBuilder 
	{
		public DbProvider Provider
		{
			get { return DbProvider.MsSql;}
		}

		public ISqlFormatter Create()
		{
			return new MsSqlFormatter();
		}
	}
}
