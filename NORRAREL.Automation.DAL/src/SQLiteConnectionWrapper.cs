/*
 * Times one SQL statement for the analysis log. The constructor reads Environment.TickCount and,
 * when EnableSQLAnalysis is on, calls SQLAnalyzer.Start to get a row id; Dispose sends the elapsed
 * milliseconds to SQLAnalyzer.End.
 */
using common;
using System;

namespace NORRAREL.Automation.DAL
{
    public class SQLiteConnectionWrapper : IDisposable
    {
        private bool disposedValue;
        private System.Data.SQLite.SQLiteConnection connection;
        public SQLiteConnectionWrapper(string sql)
        {
            startDate = Environment.TickCount;
            if (EnableSQLAnalysis)
            {
                id = SQLAnalyzer.Start(sql);
            }
        }
        /// <summary>
        /// 是否打开SQL分析
        /// </summary>
        public static bool EnableSQLAnalysis
        {
            get { return NorrarelCommonConfig.Default.EnableSQLAnalysis == "1"; }
        }
        private int id = 0;
        private long startDate;
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing, so each statement is logged
            // once.
            if (disposedValue) return;
            if (disposing && EnableSQLAnalysis)
            {
                SQLAnalyzer.End(this.id, (int)(Environment.TickCount - this.startDate));
            }
            disposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
