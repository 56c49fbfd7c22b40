/*
 * Prepares a SQL Server target for an export: it registers connection configs, creates the
 * database and its files, creates each table and bulk-loads rows into it. InitMasterConfig
 * registers the key Master, which CreateDB names explicitly. InitConfig registers the key Default
 * for the export database itself. CreateTable and BulkCopy call DbManager.Execute without a key,
 * so DbManager decides which connection they use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Push.Core;
using Push.Data;
using Push.Data.Query;
using Push.Data.Server;
using Push.Utils;

namespace Push.Export
{
    public class MsSqlExportHelper
    {
        private const string DB_Master = "Master";
        private const string DB_Default = "Default";

        #region 初始化

        /// <summary>
        /// Points the Default config at the database named by doExport.DbName, using the server and
        /// credentials from setInfo. It passes that config to DbConfig.Initialize as the only entry
        /// of the call.
        /// </summary>
        public static void InitConfig(MsSqlSetInfo setInfo, DoExportInfo doExport)
        {
            // 初始化数据库连接设置
            string dbName = doExport.DbName;
            var connBuilder = DbHelper.BuildConnectionBuilder(DbProvider.MsSql);
            var connConfig = new DbConnectionConfig();
            connConfig.ConfigKey = DB_Default;
            connConfig.ConfigName = DB_Default;
            connConfig.Provider = DbProvider.MsSql;
            connConfig.DataServer = setInfo.DbServer;
            connConfig.Database = dbName;
            connConfig.ConnectionString = connBuilder.BuildConnectionString(setInfo.DbServer, dbName, setInfo.DbUser, setInfo.DbPassword);
            DbConfig.Initialize(AppRoot.FLog_DB, new DbConfigState(), new[] { connConfig });
            // 直接使用DbManager进行操作，ConnectionConfig需要从DbConfig中查找，所以请示出DbConfig
        }

        /// <summary>
        /// Works like InitConfig but targets the server's master database under the key Master.
        /// CreateDB needs this because it runs before the export database exists.
        /// </summary>
        public static void InitMasterConfig(MsSqlSetInfo setInfo)
        {
            var connBuilder = DbHelper.BuildConnectionBuilder(DbProvider.MsSql);
            var connConfig = new DbConnectionConfig();
            connConfig.ConfigKey = DB_Master;
            connConfig.ConfigName = DB_Master;
            connConfig.Provider = DbProvider.MsSql;
            connConfig.DataServer = setInfo.DbServer;
            connConfig.Database = DB_Master;
            connConfig.ConnectionString = connBuilder.BuildConnectionString(setInfo.DbServer, DB_Master, setInfo.DbUser, setInfo.DbPassword);
            DbConfig.Initialize(AppRoot.FLog_DB, new DbConfigState(), new[] { connConfig });
            // 直接使用DbManager进行操作，ConnectionConfig需要从DbConfig中查找，所以请示出DbConfig
        }

        #endregion

        #region 数据库创建

        public static void CreateDB(MsSqlSetInfo setInfo, DoExportInfo doExport)
        {
            // 创建数据库
            string dbName = doExport.DbName;
            // The data and log files go in setInfo.DbPath. For example, DbPath C:\Db and DbName
            // Shop give C:\Db\Shop.mdf and C:\Db\Shop_log.ldf.
            string mdfFile = Path.Combine(setInfo.DbPath, dbName + ".mdf");
            string logFile = Path.Combine(setInfo.DbPath, dbName + "_log.ldf");
            // Inside the bracketed identifier each ] is doubled, and inside the N'...' literals
            // each ' is doubled, so a name like a]b becomes [a]]b]. A null DbName becomes the
            // empty string.
            string literalName = (dbName ?? "").Replace("'", "''");
            string sql = "CREATE DATABASE [" + (dbName ?? "").Replace("]", "]]") + "] ON  PRIMARY \r\n( NAME = N'" + literalName + "', FILENAME = N'" + mdfFile.Replace("'", "''") + "' , SIZE = 3072KB , FILEGROWTH = 1024KB )\r\n LOG ON \r\n( NAME = N'" + literalName + "_log', FILENAME = N'" + logFile.Replace("'", "''") + "' , SIZE = 1024KB , FILEGROWTH = 10%)";
            DbManager.Execute(DB_Master, (dbConn) =>
            {
                dbConn.ExecuteNonQuery(new DbCommand(sql));
            });
        }

        #endregion

        #region 创建数据表

        /// <summary>
        /// Every field becomes a nullable column sized by Length, or 0 when Length is unset. Key
        /// fields are the exception: they are NOT NULL and are collected for the primary key.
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
                // When there are key fields, the statement is rebuilt with a primary key named PK_
                // plus the table name, covering all of them in field order. Otherwise no key is
                // declared.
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
        /// Wraps tblData in a DbBulkCopy for the table named by tbl.TableName. How the rows reach
        /// the table depends on the connection's ExecuteBulkCopy.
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
