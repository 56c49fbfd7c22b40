using System;
using System.Collections.Generic;
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.MySql;
using Push.Data.Query;
using Push.Data.Server;
using Push.Data.SqlServer;
using Push.Export;

namespace Push.Tests
{
    [Table("T_Parcel")]
    public class ParcelInfo : RecordInfo
    {
        public ParcelInfo(RecordSchema schema) : base(schema) { }
        [KeyProperty]
        public int ParcelId { get { return this["ParcelId"].ToInt(); } set { this["ParcelId"] = value; } }
        [Property]
        public string BarCode { get { return VHelper.ToString(this["BarCode"]); } set { this["BarCode"] = value; } }
        [Property]
        public decimal Weight { get { return this["Weight"].ToDecimal(); } set { this["Weight"] = value; } }
    }

    public class T_Parcel : DbTable
    {
        public T_Parcel() : base("T_Parcel", "Default")
        {
            AddDbKey("ParcelId", DType.Int, 4, DbKeyRule.Customer);
            AddDbCol("BarCode", DType.NVarChar, 50);
            AddDbCol("Weight", DType.Money, 16);
        }
    }

    /// <summary>
    /// Collects every message at every level into Lines, with all levels reported as enabled.
    /// </summary>
    public class ListLog : IFlog
    {
        public readonly List<string> Lines = new List<string>();
        public bool IsFatal => true;
        public bool IsWarn => true;
        public bool IsInfo => true;
        public bool IsDebug => true;
        public bool IsError => true;
        public void Debug(string message) => Lines.Add(message);
        public void Debug(string message, Exception ex) => Lines.Add(message);
        public void Info(string message) => Lines.Add(message);
        public void Info(string message, Exception ex) => Lines.Add(message);
        public void Warn(string message) => Lines.Add(message);
        public void Warn(string message, Exception ex) => Lines.Add(message);
        public void Error(string message) => Lines.Add(message);
        public void Error(string message, Exception ex) => Lines.Add(message);
        public void Fatal(string message) => Lines.Add(message);
        public void Fatal(string message, Exception ex) => Lines.Add(message);
    }

    /// <summary>
    /// The program's data start (as 037 App.InitServices does): both dialects registered once per
    /// process, then the connection configuration and the mapped tables.
    /// </summary>
    public static class DbSetup
    {
        private static readonly object initLock = new object();
        private static bool initialized;

        public static IFlog Init()
        {
            // Runs on every call, outside the lock, so each caller resets the environment.
            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "test" });
            var log = new ListLog();
            // The lock and flag make the dialects get registered only once per process, even when
            // test classes run in parallel.
            lock (initLock)
            {
                // 037 App.InitServices (ExportTests) may have registered the dialects already.
                if (!initialized && !AppRoot.IsRegister<IDbVersionManager>())
                {
                    // Drops an IDDHelper that another test registered, so the one in these
                    // settings takes its place.
                    if (AppRoot.IsRegister<IDDHelper>()) AppRoot.UnRegister<IDDHelper>();
                    DbInitializer.Initialize(log, new Push.Data.Server.DbSettings
                    {
                        ConnectionBuilders = new IDbConnectionBuilder[] { new MySqlConnectionBuilder() },
                        SqlFormatterBuilders = new ISqlFormatterBuilder[] { new MsSqlFormatterBuilder(), new MySqlFormatterBuilder() },
                        SqlParserBuilders = new ISqlParserBuilder[] { new MsSqlParserBuilder(), new MySqlParserBuilder() },
                        SqlBuilders = new ISqlBuilder[] { new MsSqlBuilder(), new MySqlBuilder() },
                        SqlSchemas = new ISqlSchema[] { new MsSqlSchema(), new MySqlSchema() },
                        VersionManager = new DbMemoryVersionManager(),
                        Logger = new DbNoneLogger(),
                        DDHelper = new NoDDHelper()
                    });
                    // Set only after Initialize returns, so a call that throws is retried by the
                    // next Init.
                    initialized = true;
                }
            }
            return log;
        }

        public static void Connect(IFlog log, DbProvider provider, string database, string connectionString)
        {
            var conn = new DbConnectionConfig
            {
                ConfigKey = DbConfig.DefaultKey,
                Provider = provider,
                Database = database,
                ConnectionString = connectionString
            };
            // Each call uses a fresh state holding just the default connection. The tables are
            // then cleared and only T_Parcel is mapped.
            DbConfig.Initialize(log, new DbConfigState(), new[] { conn });
            DbModel.ClearTables();
            DbModel.InitTables(typeof(T_Parcel));
        }
    }
}
