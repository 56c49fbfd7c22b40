// Stand-in for Dos.ORM (not served): the query sections From<T>() and FromSql() return.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dos.ORM.Common;
using MySql.Data.MySqlClient;

namespace Dos.ORM
{
    public class FromSection<T> where T : Entity
    {
        private readonly DbSession _session;
        private WhereClip _where;
        private Field[] _select;
        private int _pageSize, _pageIndex;

        internal FromSection(DbSession session) { _session = session; }

        public FromSection<T> Where(WhereClip where) { _where = where; return this; }

        public FromSection<T> Select(params Field[] fields) { _select = fields; return this; }

        /// <summary>Page pageIndex (from 1) of pageSize rows.</summary>
        public FromSection<T> Page(int pageSize, int pageIndex) { _pageSize = pageSize; _pageIndex = pageIndex; return this; }

        private DataTable Fill()
        {
            var columns = _select == null || _select.Length == 0 ? "*" : string.Join(",", _select.Select(f => f.SqlName));
            var sql = "SELECT " + columns + " FROM `" + EntityMapper.TableName(typeof(T)) + "`";
            if (_where != null) sql += " WHERE " + _where.Sql;
            if (_pageSize > 0) sql += " LIMIT " + _pageSize + " OFFSET " + (Math.Max(_pageIndex, 1) - 1) * _pageSize;
            using (var conn = new MySqlConnection(_session.ConnectionString))
            using (var cmd = _session.Command(conn, sql))
            {
                if (_where != null)
                    foreach (var p in _where.Parameters) cmd.Parameters.AddWithValue(p.Key, p.Value);
                var table = new DataTable();
                new MySqlDataAdapter(cmd).Fill(table);
                return table;
            }
        }

        public List<T> ToList()
        {
            return Fill().Rows.Cast<DataRow>().Select(EntityMapper.ToEntity<T>).ToList();
        }

        /// <summary>The first selected column of each row.</summary>
        public List<TResult> ToList<TResult>()
        {
            return Fill().Rows.Cast<DataRow>().Select(r => EntityMapper.ConvertTo<TResult>(r[0])).ToList();
        }
    }

    public class SqlSection
    {
        private readonly DbSession _session;
        private readonly string _sql;
        private readonly List<MySqlParameter> _parameters = new List<MySqlParameter>();

        internal SqlSection(DbSession session, string sql) { _session = session; _sql = sql; }

        public SqlSection AddInParameter(string parameterName, DbType dbType, object value)
        {
            _parameters.Add(new MySqlParameter(parameterName, value ?? DBNull.Value) { DbType = dbType });
            return this;
        }

        private T Run<T>(Func<MySqlCommand, T> run)
        {
            using (var conn = new MySqlConnection(_session.ConnectionString))
            using (var cmd = _session.Command(conn, _sql))
            {
                cmd.Parameters.AddRange(_parameters.ToArray());
                conn.Open();
                return run(cmd);
            }
        }

        public int ExecuteNonQuery() { return Run(cmd => cmd.ExecuteNonQuery()); }

        public T ToScalar<T>() { return Run(cmd => EntityMapper.ConvertTo<T>(cmd.ExecuteScalar())); }
    }
}

namespace Dos.ORM.Common
{
    /// <summary>Reads the table and column marks of an entity type.</summary>
    internal static class EntityMapper
    {
        public static string TableName(Type type)
        {
            var table = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute));
            return table?.TableName ?? type.Name;
        }

        public static T ToEntity<T>(DataRow row)
        {
            var entity = Activator.CreateInstance<T>();
            foreach (var prop in typeof(T).GetProperties())
            {
                var field = (FieldAttribute)Attribute.GetCustomAttribute(prop, typeof(FieldAttribute));
                var name = field?.FieldName ?? prop.Name;
                if (!prop.CanWrite || !row.Table.Columns.Contains(name) || row[name] == DBNull.Value) continue;
                var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                var value = row[name];
                prop.SetValue(entity, type == typeof(string) && value is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ChangeType(value, type));
            }
            return entity;
        }

        public static T ConvertTo<T>(object value)
        {
            if (value == null || value == DBNull.Value) return default(T);
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type);
        }
    }
}
