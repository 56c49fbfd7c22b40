/*
 * Keeps a SQLite table of codes queued for a print device and tracks each code from sending to
 * acknowledgement. Init creates or migrates the table, and SendCodeToPenma inserts a row stamped
 * with its send time. ReceiveData fills in the receive time for that code. GetUpEntity returns
 * rows ready for follow-up, and the caller then removes them with DeleteById or counts a failed
 * attempt with SetError. DeleteHistoryData purges rows left unanswered for over two hours. Every
 * timestamp is local time stored as "yyyy-MM-dd HH:mm:ss" text, so text comparison orders them by
 * time.
 */
using common;
using PostSharp.Patterns.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;

using System.Data.SQLite;
using System.Linq;
using NORRAREL.Automation.DAL;

namespace WifiJet.Service
{
    public static class SqlHelper
    {
        /// <summary>
        /// Optional log sink used only by DeleteHistoryData; it is invoked null-conditionally, so
        /// leaving it unset just skips that message.
        /// </summary>
        public static Action<string> _LogAction;

        /// <summary>
        /// 将运单号写入数据库等待发送
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [Log]
        public static int SendCodeToPenma(string code, string realCode)
        {
            string sql;
         
            var now = DateTime.Now;
            // The local named sql holds the send timestamp text, not a query.
            sql = now.ToString("yyyy-MM-dd HH:mm:ss");

            // This exact code is never written to the table; the method returns 0 for it.
            if (code == "TY0000000000")
                return 0;

            // Deleting first replaces any earlier row for the same code, so a resent code gets a
            // fresh SendTime, a null ReceiveTime and the column defaults.
            int line = SQLiteHelper.ExecuteNonQuery("delete from t_exp_hardware_penmaentity where NorrarelCode = @code;" +
                                                    $"insert into main.t_exp_hardware_penmaentity (NorrarelCode, SendTime, ReceiveTime, RealCode) values (@code, @date, null, @realCode);",
                                                    new[] { new SQLiteParameter("@code", code),
                                                    new SQLiteParameter("@date", sql),
                                                new SQLiteParameter("@realCode", realCode) });
            return line;


        }

        private static int UpdateReceiveTime(string code, string time)
        {
            try
            {
                // Matching is by code, not id, so every row holding this code gets the time.
                int iret = SQLiteHelper.ExecuteNonQuery("update t_exp_hardware_penmaentity set ReceiveTime = @time where NorrarelCode = @code",
                                               new[] { new SQLiteParameter("@time", time),
                                               new SQLiteParameter("@code", code) });
                return iret;
            }
            catch(Exception ex)
            {
                LogHelper.Error("喷码机收到数据，写入数据库:" + code + "-" + time, ex);
                // Failures are logged and reported as 0 rows updated rather than thrown.
                return 0;
                        
            }
       

        }

        /// <summary>
        /// 收到喷码机返回信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [Log]
        public static int ReceiveData(string code, string time)
        {
            return UpdateReceiveTime(code, time);
        }

        /// <summary>
        /// 获取数据库数据
        /// </summary>
        /// <returns></returns>
        [Log]
        public static DataTable GetUpEntity()
        {

            //---------收到的喷码机的返回----------
      

            DateTime nowM = DateTime.Now;
            // Cutoff is two hours back; at 10:30 it yields "08:30:00" on the same date.
            nowM = nowM.AddMinutes(-120);
            string sqlM = nowM.ToString("yyyy-MM-dd HH:mm:ss");

            // SQL binds AND tighter than OR, so every received row is returned, while an
            // unreceived row must be at least two hours old and have AttemptCount below 6.
            DataTable dt = SQLiteHelper.QueryDataTable($@"select *
            from t_exp_hardware_penmaentity
            where ReceiveTime is not null
            or (ReceiveTime is null and SendTime <= '{sqlM}') and AttemptCount < {6};");



            return dt;
        }


        /// <summary>
        /// 删除指定ID行
        /// </summary>
        /// <param name="ids"></param>
        [Log]
        public static void DeleteById(IEnumerable<int> ids)
        {
            // Ids are joined into the IN list, e.g. 3 and 7 become "3,7".
            var idsStr = string.Join(",",ids);
            int i = SQLiteHelper.ExecuteNonQuery($"delete from t_exp_hardware_penmaentity where id in ({idsStr})");
            Console.WriteLine(i);
        }


        /// <summary>
        /// 创建表
        /// </summary>
        [Log]
        public static void Init()
        {
            // The table must exist before the AddColumns calls, and AttemptCount must be added
            // before GetUpEntity or SetError can run.
            SQLiteHelper.ExecuteNonQuery("create table if not exists t_exp_hardware_penmaentity ( id integer not null primary key autoincrement,NorrarelCode TEXT not null,SendTime TEXT not null,ReceiveTime TEXT,RealCode text);");
            // At startup, rows that already have a receive time are discarded.
            SQLiteHelper.ExecuteNonQuery("delete from t_exp_hardware_penmaentity where ReceiveTime is not null");

            AddColumns("t_exp_hardware_penmaentity", "AttemptCount", "int", "0");

            AddColumns("t_exp_hardware_penmaentity", "expand1", "TEXT", "null");
            AddColumns("t_exp_hardware_penmaentity", "expand2", "TEXT", "null");
            AddColumns("t_exp_hardware_penmaentity", "expand3", "TEXT", "null");
            AddColumns("t_exp_hardware_penmaentity", "expand4", "TEXT", "null");
            AddColumns("t_exp_hardware_penmaentity", "expand5", "TEXT", "null");


        }

        /// <summary>
        /// 删除发出后2小时还没有收到回执的数据
        /// </summary>
        [Log]
        public static void DeleteHistoryData()
        {
            DateTime sendTime = DateTime.Now.AddHours(-2);
            // datetime() normalizes the cutoff so it compares as text against stored SendTime
            // values.
            string sql = $"delete from t_exp_hardware_penmaentity where SendTime < datetime('{sendTime:yyyy-MM-dd HH:mm:ss}') and ReceiveTime IS NULL;";

            int i = SQLiteHelper.ExecuteNonQuery(sql);
            _LogAction?.Invoke($"成功无用数据：{sql}，共计：{i}");
            
        }

        /// <summary>
        /// 添加列
        /// </summary>
        /// <param name="tbName"></param>
        /// <param name="columnName"></param>
        [Log]
        public static void AddColumns(string tbName, string columnName, string columnType, string @default)
        {
            if (SQLiteHelper.ExecuteScalar("SELECT COUNT(*) AS CNTREC FROM pragma_table_info(@tbName) WHERE name=@columnName",
                                           new[] { new SQLiteParameter("@tbName", tbName),
                                           new SQLiteParameter("@columnName", columnName) }) == 1)
                return;

            // The default is spliced in as raw SQL, so "null" gives a NULL default and "0" a
            // numeric one.
            SQLiteHelper.ExecuteNonQuery($"alter table {tbName} add {columnName} {columnType} default {@default};");
        }

        /// <summary>
        /// 发送失败的加1
        /// </summary>
        /// <param name="ids"></param>
        [Log]
        public static void SetError(IEnumerable<int> ids)
        {
            var idsStr = string.Join(",", ids);
                     // Each call adds 1 per id; once a row reaches 6 without a receive time,
                     // GetUpEntity stops returning it.
                     SQLiteHelper.ExecuteNonQuery($"update t_exp_hardware_penmaentity set AttemptCount = AttemptCount+1 where id in ({idsStr})");
        }
    }
}
