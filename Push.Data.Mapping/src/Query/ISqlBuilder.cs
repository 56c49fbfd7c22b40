/*
 * Contract for building provider-specific SQL text: each method returns a statement string rather
 * than running it. Most methods create, alter, rename or drop tables, columns, indexes and primary
 * keys, while Count, Paging and Combine build query and batching text. The CreateTable and
 * CreateTempTable overloads add an optional primary key, and the last CreateTable overload also
 * adds indexes. Provider names the database the text is written for.
 */
namespace Push.Data.Query
{
    public interface ISqlBuilder
    {
        DbProvider Provider { get; }

        string CreateTempTable(string table, params SqlColumn[] columns);

        string CreateTempTable(string table, SqlPrimaryKey pKey, params SqlColumn[] columns);

        string CreateTable(string table, params SqlColumn[] columns);

        string CreateTable(string table, SqlPrimaryKey pKey, params SqlColumn[] columns);

        string CreateTable(string table, SqlPrimaryKey pKey, SqlColumn[] columns, params SqlIndex[] indexes);
        
        string CalcTableName(string table);

        string DropTable(string table);

        string AddColumns(string table, params SqlColumn[] columns);

        string AlterColumn(string table, SqlColumn column);

        string DropColumns(string table, params string[] columns);

        string RenamePKey(string oldName, string newName);

        string RenameTable(string oldName, string newName);

        string Count(string dbName, string sqlName, SqlObject sqlObj);

        string Paging(string sql, string orderSql, int start, int limit);

        string Combine(params string[] listAloneSqls);

        string CreateIndex(string table, SqlIndex index);

        string DropIndex(string table, string index);
    }
}
