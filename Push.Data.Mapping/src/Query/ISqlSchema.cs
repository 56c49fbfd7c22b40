/*
 * Reads one provider's database metadata in two steps. A Get...Command method builds a command for
 * tables, columns or indexes, and the matching To... method turns a DataTable of the results into
 * typed values.
 */
using System.Collections.Generic;
using System.Data;

namespace Push.Data.Query
{
    public interface ISqlSchema
    {
        DbProvider Provider { get; }

        DbCommand GetCommand(string dbName);

        DbCommand GetCommand(string dbName, string tableName);

         SqlSchemaColumn[] ToColumns(DataTable dataTable);


        DbCommand GetIndexCommand(string dbName, string tableName);


        DbCommand GetAllIndexCommand(string dbName);


        SqlIndex[] ToIndexes(DataTable dataTable);


        Dictionary<string, List<SqlIndex>> ToAllIndexes(DataTable dataTable);


         DbCommand GetTablesCommand(string dbName);

         string[] ToTables(DataTable dataTable);
    }
}
