// Stand-in for ServiceStack.OrmLite (not served): MySQL connection factory and the record calls used, run through MySql.Data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using MySql.Data.MySqlClient;
using ServiceStack.DataAnnotations;
using ServiceStack.Logging;

namespace ServiceStack.OrmLite
{
    public interface IOrmLiteDialectProvider
    {
        IDbConnection CreateConnection(string connectionString);
    }

    public static class MySqlDialect
    {
        public static IOrmLiteDialectProvider Provider => MySql.MySqlDialectProvider.Instance;
    }

    public static class OrmLiteConfig
    {
        internal static ILog Log { get; private set; }

        public static void ResetLogFactory(ILogFactory factory)
        {
            Log = factory?.GetLogger(typeof(OrmLiteConfig));
        }
    }

    public class OrmLiteConnectionFactory
    {
        private readonly string _connectionString;
        private readonly IOrmLiteDialectProvider _provider;

        public OrmLiteConnectionFactory(string connectionString, IOrmLiteDialectProvider dialectProvider)
        {
            _connectionString = connectionString;
            _provider = dialectProvider;
        }

        public IDbConnection Open()
        {
            var conn = _provider.CreateConnection(_connectionString);
            conn.Open();
            return conn;
        }
    }

    /// <summary>Record calls: a record class maps to the table its [Alias] names, its public properties to columns.</summary>
    public static class OrmLiteWriteApi
    {
        private static string Table(Type type)
        {
            var alias = (AliasAttribute)Attribute.GetCustomAttribute(type, typeof(AliasAttribute));
            return alias?.Name ?? type.Name;
        }

        private static IDbCommand Command(IDbConnection db, string sql, object anonType)
        {
            var cmd = db.CreateCommand();
            cmd.CommandText = sql;
            if (anonType != null)
                foreach (var p in anonType.GetType().GetProperties())
                {
                    var param = cmd.CreateParameter();
                    param.ParameterName = "@" + p.Name;
                    param.Value = p.GetValue(anonType) ?? DBNull.Value;
                    cmd.Parameters.Add(param);
                }
            if (OrmLiteConfig.Log != null && OrmLiteConfig.Log.IsDebugEnabled) OrmLiteConfig.Log.Debug("SQL: " + sql);
            return cmd;
        }

        /// <summary>Inserts the record's set (non-null) properties.</summary>
        public static long Insert<T>(this IDbConnection db, T obj)
        {
            // Null properties are left out here, so column defaults apply; OrmLite writes them as
            // NULL.
            var props = typeof(T).GetProperties().Where(p => p.CanRead && p.GetValue(obj) != null).ToList();
            // Every public property maps by its own name here; OrmLite honours [Alias] and
            // [Ignore] on properties.
            var sql = $"INSERT INTO `{Table(typeof(T))}` ({string.Join(",", props.Select(p => "`" + p.Name + "`"))}) " +
                      $"VALUES ({string.Join(",", props.Select(p => "@" + p.Name))})";
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (var p in props)
                {
                    var param = cmd.CreateParameter();
                    param.ParameterName = "@" + p.Name;
                    param.Value = p.GetValue(obj);
                    cmd.Parameters.Add(param);
                }
                if (OrmLiteConfig.Log != null && OrmLiteConfig.Log.IsDebugEnabled) OrmLiteConfig.Log.Debug("SQL: " + sql);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Records of T matching the where text (parameters from anonType's properties, as @Name).</summary>
        public static List<T> Select<T>(this IDbConnection db, string sqlFilter, object anonType = null) where T : new()
        {
            var list = new List<T>();
            // The filter always follows WHERE here; OrmLite also accepts a full SELECT statement.
            using (var cmd = Command(db, $"SELECT * FROM `{Table(typeof(T))}` WHERE {sqlFilter}", anonType))
            using (var reader = cmd.ExecuteReader())
            {
                var props = typeof(T).GetProperties().Where(p => p.CanWrite).ToList();
                while (reader.Read())
                {
                    var item = new T();
                    foreach (var p in props)
                    {
                        int i;
                        try { i = reader.GetOrdinal(p.Name); } catch (IndexOutOfRangeException) { continue; }
                        if (reader.IsDBNull(i)) continue;
                        var value = reader.GetValue(i);
                        var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                        p.SetValue(item, type == typeof(string) && value is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ChangeType(value, type));
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        public static T Scalar<T>(this IDbConnection db, string sql, object anonType = null)
        {
            using (var cmd = Command(db, sql, anonType))
            {
                var value = cmd.ExecuteScalar();
                return value == null || value == DBNull.Value ? default(T) : (T)Convert.ChangeType(value, typeof(T));
            }
        }
    }
}

namespace ServiceStack.OrmLite.MySql
{
    public class MySqlDialectProvider : IOrmLiteDialectProvider
    {
        public static readonly MySqlDialectProvider Instance = new MySqlDialectProvider();

        public IDbConnection CreateConnection(string connectionString)
        {
            return new MySqlConnection(connectionString);
        }
    }
}
