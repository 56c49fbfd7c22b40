/*
 * Prepares a MySQL target for an export: it registers connection configs, creates the schema,
 * creates each table and bulk-loads rows into it. InitSysConfig registers the key Sys, which
 * CreateDB names explicitly. InitConfig registers the key Default for the export schema.
 * CreateTable and BulkCopy call DbManager.Execute without a key, and each init call passes a
 * single config to DbConfig.Initialize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Push.Core;
using Push.Data;
using Push.Data.Query;
using Push.Data.Server;
using Push.Utils;

namespace Push.Export
{
    public class MySqlExportHelper
    {
        private const string DB_Sys = "Sys";
        private const string DB_Default = "Default";

        #region 初始化

        /// <summary>
        /// Points the Default config at the schema named by doExport.DbName, taking the server,
        /// optional port and credentials from setInfo.
        /// </summary>
        public static void InitConfig(MySqlSetInfo setInfo, DoExportInfo doExport)
        {
            // 初始化数据库连接设置
            string dbName = doExport.DbName;
            var connBuilder = DbHelper.BuildConnectionBuilder(DbProvider.MySql);
            var connConfig = new DbConnectionConfig();
            connConfig.ConfigKey = DB_Default;
            connConfig.ConfigName = DB_Default;
            connConfig.Provider = DbProvider.MySql;
            connConfig.DataServer = setInfo.DbServer;
            connConfig.Database = dbName;
            connConfig.ConnectionString = connBuilder.BuildConnectionString(setInfo.DbServer, dbName, setInfo.DbUser, setInfo.DbPassword);
            DbConfig.Initialize(AppRoot.FLog_DB, new DbConfigState(), new[] { connConfig });
            // 直接使用DbManager进行操作，ConnectionConfig需要从DbConfig中查找，所以请示出DbConfig
        }

        /// <summary>
        /// Registers a connection under the key Sys whose database is also named Sys. CreateDB uses
        /// it because the export schema does not exist before CreateDB runs.
        /// </summary>
        public static void InitSysConfig(MySqlSetInfo setInfo)
        {
            var connBuilder = DbHelper.BuildConnectionBuilder(DbProvider.MySql);
            var connConfig = new DbConnectionConfig();
            connConfig.ConfigKey = DB_Sys;
            connConfig.ConfigName = DB_Sys;
            connConfig.Provider = DbProvider.MySql;
            connConfig.DataServer = setInfo.DbServer;
            connConfig.Database = DB_Sys;
            connConfig.ConnectionString = connBuilder.BuildConnectionString(setInfo.DbServer, DB_Sys, setInfo.DbUser, setInfo.DbPassword);
            DbConfig.Initialize(AppRoot.FLog_DB, new DbConfigState(), new[] { connConfig });
            // 直接使用DbManager进行操作，ConnectionConfig需要从DbConfig中查找，所以请示出DbConfig
        }

        #endregion

        #region 数据库创建

        public static void CreateDB(DoExportInfo doExport)
        {
            // 创建数据库
            string dbName = doExport.DbName;
            // Backticks in the name are doubled inside the quoted identifier, so a`b becomes
            // `a``b`. A null DbName yields an empty name.
            string sql = "CREATE SCHEMA `" + (dbName ?? "").Replace("`", "``") + "`";
            DbManager.Execute(DB_Sys, (dbConn) =>
            {
                dbConn.ExecuteNonQuery(new DbCommand(sql));
            });
        }

        #endregion

        #region 创建数据表

        /// <summary>
        /// Each field becomes a nullable column sized by Length, or 0 when Length is unset. Key
        /// fields become NOT NULL and together form a primary key named PK_ plus the table name.
        /// </summary>
        public static void CreateTable(DoExportTblInfo tbl)
        {
            var listKeys = new List<string>();
            var listCols = new List<SqlColumn>();
            tbl.Fields.ForEach(field =>
            {
                var sqlCol = new SqlColumn();
                sqlCol.Name = field.FieldName;
                sqlCol.Type = field.FieldType;
                sqlCol.Size = field.Length.GetValueOrDefault();
                sqlCol.Nullable = true;
                if (field.IsKey)
                {
                    sqlCol.Nullable = false;
                    listKeys.Add(field.FieldName);
                }
                listCols.Add(sqlCol);
            });

            DbManager.Execute((dbConn) =>
            {
                var builder = DbHelper.GetSqlBuilder(dbConn.Provider);
                var sql = builder.CreateTable(tbl.TableName, listCols.ToArray());
                if (listKeys.Count > 0)
                {
                    var pk = new SqlPrimaryKey();
                    pk.Name = "PK_" + tbl.TableName;
                    pk.Columns = listKeys.ToArray();
                    sql = builder.CreateTable(tbl.TableName, pk, listCols.ToArray());
                }
                dbConn.ExecuteNonQuery(new DbCommand(sql));
            });
        }

        /// <summary>
        /// With MySqlConnection, the DataTable's column names choose the target columns, so they
        /// must match the table's field names.
        /// </summary>
        public static void BulkCopy(DoExportTblInfo tbl, DataTable tblData)
        {
            DbManager.Execute((dbConn) =>
            {
                var bulkCopy = new DbBulkCopy();
                bulkCopy.TableName = tbl.TableName;
                bulkCopy.DataTable = tblData;
                dbConn.ExecuteBulkCopy(bulkCopy);
            });
        }
        #endregion
    }
}
