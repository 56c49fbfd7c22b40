// Stand-in for Dos.ORM (not served): a session on one connection string; queries run through MySql.Data.
using System;
using MySql.Data.MySqlClient;

namespace Dos.ORM
{
    public class DbSession
    {
        public DbSession(DatabaseType dt, string connectionString)
        {
            DatabaseType = dt;
            ConnectionString = connectionString;
        }

        public DatabaseType DatabaseType { get; }
        public string ConnectionString { get; }
        internal Action<string> SqlLogger { get; private set; }

        public void RegisterSqlLogger(Action<string> handler) { SqlLogger = handler; }

        public FromSection<T> From<T>() where T : Entity { return new FromSection<T>(this); }

        /// <summary>
        /// This stub ignores asName, which Dos.ORM uses as the table alias.
        /// </summary>
        public FromSection<T> From<T>(string asName) where T : Entity { return new FromSection<T>(this); }

        public SqlSection FromSql(string sql) { return new SqlSection(this, sql); }

        internal MySqlCommand Command(MySqlConnection conn, string sql)
        {
            SqlLogger?.Invoke(sql);
            return new MySqlCommand(sql, conn);
        }
    }
}
