/*
 * Stores and reads the device's local SQLite records for waybill checks, operation counts, device
 * status uploads, bag label prints and login or shutdown times. Waybill check and operation-count
 * rows are split across numbered tables. The table is picked from the last character of the
 * waybill number, so every insert, update, lookup and delete for one waybill must reach the same
 * table index. Insert methods skip duplicates with a prior count query. Update methods record each
 * upload attempt and a retry counter, and the QueryCompensate methods fetch the oldest pending
 * rows in batches of 200. Cleanup methods delete aged rows, run VACUUM and check integrity.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using common;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.DBModel;
using System.Data;
using System.Threading;
using System.Linq;
using System.Configuration;
using System.IO;

namespace NORRAREL.Automation.DAL
{
    /// <summary>
    /// The class has no fields, and each call builds and runs its own SQL immediately. Calls can
    /// therefore come in any order, provided every waybill method is given the same waybill number
    /// so it resolves to the same table.
    /// </summary>
    public class ExpWayBillCheckDAL
    {
        /// <summary>
        /// Counts matching rows in t_bag_print_detail instead of fetching them, and reports true
        /// for a count above zero. A null or empty number returns false without touching the
        /// database.
        /// </summary>
        public static bool IsBagNoPrinted(string waywillNo)
        {
            if (string.IsNullOrEmpty(waywillNo))
            {
                return false;
            }
            // SqlEscape doubles single quotes before the number is placed inside the quoted
            // literal, so a value such as AB'1 becomes AB''1 and stays one string.
            string sql = string.Format("select count(*) from {0} where WaybillNo='{1}'", "t_bag_print_detail", SqlEscape(waywillNo));
            if (SQLiteHelper.SearchResult(sql) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one print record with a fresh GUID as Id and empty EXTEND columns. By default
        /// InOutFlag and Status are 1 and PrintFailReason is null. Returns true when
        /// ExecuteNonQuery reports a non-zero row count.
        /// </summary>
        public static bool InsertBagPrintDetail(string waybillNo, string printTime, int InOutFlag = 1, int Status = 1, string reason = null)
        {
            string sql = string.Format("insert into {0}(Id,WaybillNo,CreateTime,InOutFlag,Status,PrintFailReason,EXTEND1,EXTEND2,EXTEND3) values(@Id,@WaybillNo,@CreateTime,@InOutFlag,@Status,@PrintFailReason,@EXTEND1,@EXTEND2,@EXTEND3);", "t_bag_print_detail");
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@Id", Guid.NewGuid().ToString()),
                new SQLiteParameter("@WaybillNo", waybillNo),
                new SQLiteParameter("@CreateTime", printTime),
                new SQLiteParameter("@InOutFlag", InOutFlag),
                new SQLiteParameter("@Status", Status),
                new SQLiteParameter("@PrintFailReason",reason),
                new SQLiteParameter("@EXTEND1",""),
                new SQLiteParameter("@EXTEND2",""),
                new SQLiteParameter("@EXTEND3","")
            };
            int result = SQLiteHelper.ExecuteNonQuery(sql, parameters);
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes bag print records whose CreateTime date is strictly earlier than the local date
        /// days ago, and returns the number removed. With days = 7 and today as day 10, the cutoff
        /// is day 3: rows dated day 2 go and rows dated day 3 stay.
        /// </summary>
        public static int ClearBagPrint(int days = 7)
        {
            // The localtime modifier makes the cutoff the device's local date. If CreateTime is
            // text SQLite cannot parse, date() yields NULL, the comparison is not true, and that
            // row is never removed here.
            return SQLiteHelper.ExecuteNonQuery(string.Format("delete from {0} where date('now', '-{1} day','localtime') > date(CreateTime)", "t_bag_print_detail", days));
        }

        /// <summary>
        /// Queues a waybill check row in t_exp_waybill_check_N, where N comes from the waybill's
        /// last digit. Returns 0 when a row with the same waybill number and OpCode already exists,
        /// otherwise the insert's row count. OpCode 5 skips the duplicate check, so repeated OpCode
        /// 5 records for one waybill are all kept.
        /// </summary>
        public static int InsertExpWayBillCheck(ExpWayBillCheckModel dataUpload)
        {
            string sql = string.Format("select count(*) from t_exp_waybill_check_{0} where WaybillNo='{1}' and OpCode='{2}'", ExpWayBillCheckTabelIndex(dataUpload.WaybillNo), SqlEscape(dataUpload.WaybillNo), dataUpload.OpCode);
            //如果是II类包签打印数据，则继续插入数据
            if (dataUpload.OpCode != 5 && SQLiteHelper.SearchResult(sql) != 0)
            {
                //已存在相同的记录
                return 0;
            }
            // Elapsed time is taken from Environment.TickCount around the insert. A difference
            // above 2000 ms is only logged, and the result is still returned. The int subtraction
            // gives the right elapsed value across TickCount wrapping, because C# integer
            // arithmetic is unchecked by default.
            int tickCount = Environment.TickCount;
            // The suffix is computed again from the same waybill number, so it matches the table
            // the duplicate check just searched.
            sql = string.Format("insert into t_exp_waybill_check_{0}(Id,WaybillNo,OpCode,Request,Status,Response,ExecuteSubject,ModifyTime,CreateTime,DeviceType,EXTEND1,EXTEND2,EXTEND3,EXTEND4,EXTEND5,EXTEND6,protocolType,retryCount) values(@Id,@WaybillNo,@OpCode,@Request,@Status,@Response,@ExecuteSubject,@ModifyTime,@CreateTime,@DeviceType, @EXTEND1,@EXTEND2,@EXTEND3,@EXTEND4,@EXTEND5,@EXTEND6,@protocolType,@retryCount);", ExpWayBillCheckTabelIndex(dataUpload.WaybillNo));
            // retryCount starts at 0 for every new row, and the (object) cast makes the
            // value-taking SQLiteParameter constructor apply. A bare literal 0 converts implicitly
            // to DbType and would select the type-only overload instead. UpdateExpWayBillCheck
            // raises the count on each attempt, and QueryCompensate returns only rows below 10.
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@Id",dataUpload.Id),
                new SQLiteParameter("@WaybillNo", dataUpload.WaybillNo),
                new SQLiteParameter("@OpCode", dataUpload.OpCode),
                new SQLiteParameter("@Request", dataUpload.Request),
                new SQLiteParameter("@Status", dataUpload.Status),
                new SQLiteParameter("@Response", dataUpload.Response),
                new SQLiteParameter("@ExecuteSubject", dataUpload.ExecuteSubject),
                new SQLiteParameter("@ModifyTime", dataUpload.ModifyTime),
                new SQLiteParameter("@CreateTime", dataUpload.CreateTime),
                new SQLiteParameter("@DeviceType", dataUpload.DeviceType),
                new SQLiteParameter("@EXTEND1", dataUpload.EXTEND1),
                new SQLiteParameter("@EXTEND2", dataUpload.EXTEND2),
                new SQLiteParameter("@EXTEND3", dataUpload.EXTEND3),
                new SQLiteParameter("@EXTEND4", dataUpload.EXTEND4),
                new SQLiteParameter("@EXTEND5", dataUpload.EXTEND5),
                new SQLiteParameter("@EXTEND6", dataUpload.EXTEND6),
                new SQLiteParameter("@protocolType", dataUpload.protocolType),
                new SQLiteParameter("@retryCount", (object)0)
            };
            int result =  SQLiteHelper.ExecuteNonQuery(sql, parameters);
            int tickCountAfter = Environment.TickCount;
            if (tickCountAfter - tickCount > 2000)
            {
                LogHelper.WriteLog(string.Format("SqLite插入操作数据耗时超过2秒钟，实际耗时:{0}毫秒", tickCountAfter - tickCount));
            }

            return result;
        }

        /// <summary>
        /// 插入包签数量历史记录
        /// </summary>
        /// <param name="uploadDatas"></param>
        /// <returns></returns>
        public static int InsertBagPrintNumberRecord(List<ExpBagPrintNumber> uploadDatas)
        {
            // Each item replaces any stored row that has the same UnbagOrgCode, PackageType and
            // ProductType, using a count query, a delete if found, then an insert. This leaves
            // exactly one row per key after the item. The method always returns 0. A failed delete
            // is logged and the insert still runs, but any other exception ends the loop, so later
            // items are not written.
            try
            {
                // A null list throws inside the try. It is only logged, and 0 is returned as
                // usual.
                foreach (ExpBagPrintNumber uploadData in uploadDatas)
                {
                    //确认数据是否存在
                    string sqlPrintNumber = string.Format("SELECT COUNT(*) FROM `t_bag_print_number_record` t1 WHERE  t1.`UnbagOrgCode` = '" + SqlEscape(uploadData.UnbagOrgCode) + "' AND t1.`PackageType` = '" + SqlEscape(uploadData.PackageType) + "' AND t1.`ProductType` = '" + SqlEscape(uploadData.ProductType) + "';");
                    // deleteSql is declared before the inner try so its catch can log the
                    // statement that was attempted.
                    string deleteSql = "";
                    // The count check avoids issuing a delete when nothing matches. The delete and
                    // the insert are separate statements here, so if the insert fails after the
                    // delete, that key is left with no row.
                    if (SQLiteHelper.SearchResult(sqlPrintNumber) != 0)
                    {
                        //执行删除操作
                        try
                        {
                            deleteSql = string.Format("delete from t_bag_print_number_record WHERE UnbagOrgCode = '" + SqlEscape(uploadData.UnbagOrgCode) + "'  AND PackageType = '" + SqlEscape(uploadData.PackageType) + "' AND ProductType = '" + SqlEscape(uploadData.ProductType) + "' ;");
                            SQLiteHelper.ExecuteNonQuery(deleteSql);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WeighWriteLog(string.Format("包签数量历史记录删除失败,sql:{0},原因是:{1}", deleteSql, ex));
                        }
                    }
                    //执行插入操作
                    string insertSqlPrintNumber = string.Format("INSERT INTO t_bag_print_number_record (UnbagOrgCode,UnbagOrgName,PackageName,PackageType,ProductType,KeyData,FirstCode,PrintNum,EXTEND1,EXTEND2,EXTEND3,EXTEND4,EXTEND5) VALUES(@UnbagOrgCode,@UnbagOrgName,@PackageName,@PackageType,@ProductType,@KeyData,@FirstCode,@PrintNum,@EXTEND1,@EXTEND2,@EXTEND3,@EXTEND4,@EXTEND5);");
                    // The insert binds named parameters, so these values need no escaping, unlike
                    // the key values concatenated into the lookup and delete above.
                    SQLiteParameter[] parameters =
                    {
                        new SQLiteParameter("@UnbagOrgCode", uploadData.UnbagOrgCode),
                        new SQLiteParameter("@UnbagOrgName", uploadData.UnbagOrgName),
                        new SQLiteParameter("@PackageName", uploadData.PackageName),
                        new SQLiteParameter("@PackageType", uploadData.PackageType),
                        new SQLiteParameter("@ProductType", uploadData.ProductType),
                        new SQLiteParameter("@KeyData", uploadData.KeyData),
                        new SQLiteParameter("@FirstCode", uploadData.FirstCode),
                        new SQLiteParameter("@PrintNum", uploadData.PrintNum),
                        new SQLiteParameter("@EXTEND1", uploadData.EXTEND1),
                        new SQLiteParameter("@EXTEND2", uploadData.EXTEND2),
                        new SQLiteParameter("@EXTEND3", uploadData.EXTEND3),
                        new SQLiteParameter("@EXTEND4", uploadData.EXTEND4),
                        new SQLiteParameter("@EXTEND5", uploadData.EXTEND5)
                    };

                    SQLiteHelper.ExecuteNonQuery(insertSqlPrintNumber, parameters);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("InsertBagPrintNumberRecord数据写入出现错误,原因是:" + ex);
            }
            return 0;
        }

        /// <summary>
        /// 查询包签数量历史记录
        /// </summary>
        /// <param name="tableDatas"></param>
        /// <returns></returns>
        public static List<ExpBagPrintNumber> SearchBagPrintNumberRecord(List<ExpBagPrintNumber> tableDatas)
        {
            //包签数量
            List<ExpBagPrintNumber> resultNumberList = new List<ExpBagPrintNumber>();
            try
            {
                // The query starts from the always-false 1!=1, so each item can be appended as an
                // OR clause without treating the first one differently. For two items the filter
                // reads 1!=1 or (A) or (B), and an empty list yields no rows and an empty result.
                string strSqlGetNum = string.Format("select * from t_bag_print_number_record where  1!=1 ");
                foreach (ExpBagPrintNumber bagPrintNumber in tableDatas)
                {
                    // Each key value is escaped with SqlEscape because it is concatenated straight
                    // into the SQL text.
                    strSqlGetNum = strSqlGetNum + " or  (UnbagOrgCode = '" + SqlEscape(bagPrintNumber.UnbagOrgCode) + "'  and PackageType = '" + SqlEscape(bagPrintNumber.PackageType) + "' and ProductType = '" + SqlEscape(bagPrintNumber.ProductType) + "'    )";
                }
                // The reader runs on the shared SQLiteHelper.connection inside a
                // SQLiteConnectionWrapper scope given the SQL text, as the other readers here do.
                // Unlike them, it does not check first that the connection is open, so a closed
                // connection ends in the catch below.
                using (new SQLiteConnectionWrapper(strSqlGetNum))
                {
                    using (SQLiteCommand sqlCommand1 = new SQLiteCommand(SQLiteHelper.connection))
                    {
                        sqlCommand1.CommandText = strSqlGetNum;
                        using (SQLiteDataReader sqlDataReader = sqlCommand1.ExecuteReader())
                        {
                            while (sqlDataReader.Read())
                            {
                                ExpBagPrintNumber bagPrintNumber = new ExpBagPrintNumber();
                                bagPrintNumber.FirstCode = (sqlDataReader["FirstCode"]).ToStringExtens();
                                bagPrintNumber.UnbagOrgCode = (sqlDataReader["UnbagOrgCode"]).ToStringExtens();
                                bagPrintNumber.UnbagOrgName = (sqlDataReader["UnbagOrgName"]).ToStringExtens();
                                bagPrintNumber.PackageName = (sqlDataReader["PackageName"]).ToStringExtens();
                                bagPrintNumber.PackageType = (sqlDataReader["PackageType"]).ToStringExtens();
                                bagPrintNumber.ProductType = (sqlDataReader["ProductType"]).ToStringExtens();
                                bagPrintNumber.KeyData = (sqlDataReader["KeyData"]).ToStringExtens();
                                bagPrintNumber.PrintNum = (sqlDataReader["PrintNum"]).ToStringExtens().ToInt(0);
                                bagPrintNumber.EXTEND1 = (sqlDataReader["EXTEND1"]).ToStringExtens();
                                bagPrintNumber.EXTEND2 = (sqlDataReader["EXTEND2"]).ToStringExtens();
                                bagPrintNumber.EXTEND3 = (sqlDataReader["EXTEND3"]).ToStringExtens();
                                bagPrintNumber.EXTEND4 = (sqlDataReader["EXTEND4"]).ToStringExtens();
                                bagPrintNumber.EXTEND5 = (sqlDataReader["EXTEND5"]).ToStringExtens();
                                resultNumberList.Add(bagPrintNumber);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

                // On any exception the rows read so far are still returned, so the caller can
                // receive a partial list.
                LogHelper.WriteLog("sqlite-SearchBagPrintNumberRecord-sql:###exception:" + (e.ToString()));
            }
            return resultNumberList;
        }

        /// <summary>
        /// Returns up to number CodevisionLoginTime values whose Status equals type, newest
        /// CreateTime first. For example, number 3 with type 1 gives the three latest rows stored
        /// with InsertCodeVisionLoginTable's default status. A closed connection gives an empty
        /// list and a log line.
        /// </summary>
        public static List<string> GetShutDownOrStartTime(int number, int type)
        {

            List<string> loginTimelist = new List<string>();
            // In SQLite, == is the same as =. Both values are ints formatted into the text, so
            // they need no escaping.
            string sqlLogin = string.Format("select CodevisionLoginTime from t_codevision_login_time where Status == {0} order by CreateTime desc limit {1} ", type, number);

            try
            {

                // The open-state check logs and skips the query, instead of letting the command
                // fail on a closed connection.
                if (SQLiteHelper.connection.State == System.Data.ConnectionState.Open)
                {
                    using (new SQLiteConnectionWrapper(sqlLogin))
                    {
                        using (SQLiteCommand sqlCommand = new SQLiteCommand(SQLiteHelper.connection))
                        {
                            sqlCommand.CommandText = sqlLogin;
                            using (SQLiteDataReader sqlDataReader = sqlCommand.ExecuteReader())
                            {
                                while (sqlDataReader.Read())
                                {
                                    loginTimelist.Add((sqlDataReader["CodevisionLoginTime"]).ToStringExtens());
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("数据库关闭状态,函数名【GetShutDownOrStartTime】", "");
                }
                
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("查询条码威视登录关闭时间异常:" + sqlLogin + "###exception:" + (e.ToString()), "-task");

            }
            return loginTimelist;
        }
        /// <summary>
        /// 插入操作条码威视关闭登录记录
        /// </summary>
        /// <param name="loginTime"></param>
        /// <param name="createTime"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static int InsertCodeVisionLoginTable(string loginTime, string createTime, int status = 1)
        {
            // Inserts one login or shutdown time row with a new GUID Id and empty EXTEND columns.
            // status separates the kinds that GetShutDownOrStartTime filters on, and it is 1 by
            // default. An insert taking over 2000 ms is logged.
            int tickCount = Environment.TickCount;
            string sqlToInsert = string.Format("insert into t_codevision_login_time(Id,CodevisionLoginTime,CreateTime,Status,EXTEND1,EXTEND2,EXTEND3) values(@Id,@CodevisionLoginTime,@CreateTime,@Status,@EXTEND1,@EXTEND2,@EXTEND3);");

            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@Id",Guid.NewGuid().ToString()),
                new SQLiteParameter("@CodevisionLoginTime", loginTime),
                new SQLiteParameter("@CreateTime", createTime),
                new SQLiteParameter("@Status", status),
                new SQLiteParameter("@EXTEND1", ""),
                new SQLiteParameter("@EXTEND2", ""),
                new SQLiteParameter("@EXTEND3", "")

            };

            int result = SQLiteHelper.ExecuteNonQuery(sqlToInsert, parameters);
            int tickCountAfter = Environment.TickCount;
            if (tickCountAfter - tickCount > 2000)
            {
                LogHelper.WriteLog(string.Format("SqLite插入条码威视登录信息数据耗时超过2秒钟，实际耗时:{0}毫秒", tickCountAfter - tickCount));
            }
            return result;

        }

        /// <summary>
        /// Writes the outcome of an upload attempt to an existing row, found by Id in the table
        /// chosen from dataUpload.WaybillNo, so that number must be the one the row was inserted
        /// with. Status, Response, ExecuteSubject and ModifyTime come from the model. EXTEND1 is
        /// overwritten with strIsOperatorCountUpload, "0" by default, and the updated row count is
        /// returned.
        /// </summary>
        public static int UpdateExpWayBillCheck(ExpWayBillCheckModel dataUpload, string strIsOperatorCountUpload = "0", dynamic job = null)
        {
            int tickCount = Environment.TickCount;
            int retryCount = 0;
            // When job carries a non-null retryCount entry, the counter is forced to 10. The
            // pre-increment below then stores 11, which keeps the row out of QueryCompensate's
            // retryCount < 10 filter from then on.
            if (job != null && job["retryCount"] != null)
            {
                retryCount = 10;
            }
            else
            {
                // Otherwise the stored count is read and incremented once. For example, a stored 3
                // becomes 4, and after the tenth failed attempt the row stops being retried. The
                // lookup and the update below are both by Id.
                retryCount = SQLiteHelper.SearchResult(string.Format("select retryCount from t_exp_waybill_check_{0} where Id = '{1}'", ExpWayBillCheckTabelIndex(dataUpload.WaybillNo), SqlEscape(dataUpload.Id)));
            }

            // Only the row with this exact Id changes. A model whose Id is not in that table
            // updates nothing and 0 is returned.
            string sql = string.Format("update t_exp_waybill_check_{0} set Status=@Status,Response=@Response,ExecuteSubject=@ExecuteSubject,ModifyTime=@ModifyTime, EXTEND1=@EXTEND1, retryCount=@retryCount where Id = @Id", ExpWayBillCheckTabelIndex(dataUpload.WaybillNo));
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@Id",dataUpload.Id),
                new SQLiteParameter("@Status", dataUpload.Status),
                new SQLiteParameter("@Response", dataUpload.Response),
                new SQLiteParameter("@ExecuteSubject", dataUpload.ExecuteSubject),
                new SQLiteParameter("@ModifyTime", dataUpload.ModifyTime),
                new SQLiteParameter("@DeviceType", dataUpload.DeviceType),
                new SQLiteParameter("@EXTEND1", strIsOperatorCountUpload),
                new SQLiteParameter("@retryCount", ++retryCount)
            };
            int result = SQLiteHelper.ExecuteNonQuery(sql, parameters);
            int tickCountAfter = Environment.TickCount;
            if (tickCountAfter - tickCount > 2000)
            {
                LogHelper.WriteLog(string.Format("SqLite更新操作数据状态耗时超过2秒钟，实际时间:{0}毫秒", tickCountAfter - tickCount));
            }
            return result;
        }

        /// <summary>
        /// Sets only EXTEND1 on the row with this Id, in the table picked from WaybillNo, and
        /// leaves status and retry count alone. It writes the same field that UpdateExpWayBillCheck
        /// fills from its strIsOperatorCountUpload argument. Returns the rows updated, 0 if the Id
        /// is absent.
        /// </summary>
        public static int UpdateOperationoCountStatus(string id, string WaybillNo, string strIsOperatorCountUpload = "0")
        {
            int tickCount = Environment.TickCount;

            string sql = string.Format("update t_exp_waybill_check_{0} set EXTEND1=@EXTEND1 where Id = @Id", ExpWayBillCheckTabelIndex(WaybillNo));
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@Id",id),
                new SQLiteParameter("@EXTEND1", strIsOperatorCountUpload),
            };
            int result = SQLiteHelper.ExecuteNonQuery(sql, parameters);
            int tickCountAfter = Environment.TickCount;
            if (tickCountAfter - tickCount > 2000)
            {
                LogHelper.WriteLog(string.Format("SqLite更新操作量状态耗时超过2秒钟，实际时间:{0}毫秒", tickCountAfter - tickCount));
            }
            return result;
        }

        /// <summary>
        /// Fetches up to 200 waybill check rows from table tableIndex, oldest CreateTime first,
        /// taking only rows created over 5 minutes ago with retryCount below 10. By default it
        /// selects ExecuteSubject 0 with Status 0. bSearchOpCount selects ExecuteSubject 1 with
        /// Status 0. isTimeOutData selects ExecuteSubject 0 with Status 3 and a non-empty EXTEND6.
        /// </summary>
        public static List<ExpWayBillCheckModel> QueryCompensate(int tableIndex, bool bSearchOpCount = false, bool isTimeOutData = false)
        {
            string sqlStr = string.Empty;
            // isTimeOutData is tested first, so bSearchOpCount has no effect when it is true.
            if (false == isTimeOutData)
            {
                if (bSearchOpCount)
                {
                    // The 5-minute age is formatted into the datetime modifier, so a row created
                    // at 10:00 local time becomes eligible only once local time passes 10:05.
                    sqlStr = string.Format("select * from t_exp_waybill_check_{0} where datetime('now', '-{1} minute','localtime') > datetime(CreateTime) and ExecuteSubject == 1 and Status == 0 and retryCount < 10 order by CreateTime limit 200 ", tableIndex, 5);
                }
                else
                {
                    sqlStr = string.Format("select * from t_exp_waybill_check_{0} where datetime('now', '-{1} minute','localtime') > datetime(CreateTime) and ExecuteSubject == 0 and Status == 0 and retryCount < 10 order by CreateTime limit 200 ", tableIndex, 5);

                    // Only table 9's query text is written to the task log.
                    if (9 == tableIndex)
                    {
                        LogHelper.WriteLog(sqlStr, "-task");
                    }
                }
            }
            else
            {
                // EXTEND6 != '' also excludes rows whose EXTEND6 is NULL, because a comparison
                // with NULL is never true in SQLite.
                sqlStr = string.Format("select * from t_exp_waybill_check_{0} where datetime('now', '-{1} minute','localtime') > datetime(CreateTime) and ExecuteSubject == 0 and Status == 3 and EXTEND6 != '' and retryCount < 10 order by CreateTime limit 200 ", tableIndex, 5);
            }
            

            List<ExpWayBillCheckModel> listDataUpload = new List<ExpWayBillCheckModel>();
            try
            {
                if (SQLiteHelper.connection.State == System.Data.ConnectionState.Open)
                {
                    using (new SQLiteConnectionWrapper(sqlStr))
                    {
                        using (SQLiteCommand sqlCommand = new SQLiteCommand(SQLiteHelper.connection))
                        {
                            sqlCommand.CommandText = sqlStr;
                            using (SQLiteDataReader sqlDataReader = sqlCommand.ExecuteReader())
                            {
                                while (sqlDataReader.Read())
                                {
                                    // Only the columns listed here are copied, so EXTEND3 to
                                    // EXTEND5 and retryCount are not read into the model.
                                    listDataUpload.Add(new ExpWayBillCheckModel
                                    {
                                        CreateTime = (sqlDataReader["CreateTime"]).ToStringExtens(),
                                        ExecuteSubject = (sqlDataReader["ExecuteSubject"]).ToStringExtens().ToInt(0),
                                        Id = (sqlDataReader["Id"]).ToStringExtens(),
                                        ModifyTime = (sqlDataReader["ModifyTime"]).ToStringExtens(),
                                        Request = (sqlDataReader["Request"]).ToStringExtens(),
                                        WaybillNo = (sqlDataReader["WaybillNo"]).ToStringExtens(),
                                        Response = (sqlDataReader["Response"]).ToStringExtens(),
                                        Status = (sqlDataReader["Status"]).ToStringExtens().ToInt(0),
                                        OpCode = (sqlDataReader["OpCode"]).ToStringExtens().ToInt(0),
                                        DeviceType = (sqlDataReader["DeviceType"]).ToStringExtens(),
                                        EXTEND1 = (sqlDataReader["EXTEND1"]).ToStringExtens(),
                                        EXTEND2 = (sqlDataReader["EXTEND2"]).ToStringExtens(),
                                        EXTEND6 = sqlDataReader["EXTEND6"].ToStringExtens(),
                                        protocolType = (sqlDataReader["protocolType"]).ToStringExtens().ToInt(0)
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("数据库处于关闭状态,函数名【QueryCompensate】", "");
                }
                
            }
            catch (Exception e)
            {
                // The log entry carries the SQL text, and the rows read before the failure are
                // still returned.
                LogHelper.WriteLog("sqlite-QueryDataUpload-sql:" + sqlStr + "###exception:" + (e.ToString()), "-task");
            }
            return listDataUpload;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public static int DeleteExpWayBillCheck(int tableIndex)
        {
            // Removes rows older than the configured retention days from table tableIndex in
            // batches, pausing 100 ms between batches, and returns the total removed. Any
            // exception is logged and the method returns 0, even if some batches were already
            // deleted.
            try
            {
                int result = 0;
                //每次最多删除1000条
                string sqlSearch = string.Format("select count(*) from t_exp_waybill_check_{0} where date('now', '-{1} day','localtime') > date(CreateTime)", tableIndex, ToolsNorrarelConfig.ExpWayBillCheckRetainDay());
                // The count is run again before each batch and the loop ends when no aged rows
                // remain. ExpWayBillCheckRetainDay is read again each time the SQL is built.
                while (SQLiteHelper.SearchResult(sqlSearch) > 0)
                {
                    // Each batch picks the 1000 oldest aged rows by CreateTime but deletes by
                    // WaybillNo. Every row in the table sharing one of those numbers is removed,
                    // newer ones included, so a batch can exceed 1000 rows. Placeholders {0} and
                    // {2} are both tableIndex.
                    string sql = string.Format("DELETE from t_exp_waybill_check_{2}  where WaybillNo IN(SELECT WaybillNo from t_exp_waybill_check_{0} WHERE date('now', '-{1} day', 'localtime') > date(CreateTime) ORDER  by CreateTime LIMIT 1000)", tableIndex, ToolsNorrarelConfig.ExpWayBillCheckRetainDay(), tableIndex);


                    result = result + SQLiteHelper.ExecuteNonQuery(sql);

                    Thread.Sleep(100);
                }
                return result;
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteLog("DeleteExpWayBillCheck failed and err = " + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 根据运单号返回数据库表的index
        /// </summary>
        /// <param name="waybillNo"></param>
        /// <returns></returns>
        private static int ExpWayBillCheckTabelIndex(string waybillNo)
        {
            // The table index is the waybill number's last character read as an int: 1234567 ends
            // in 7 and maps to table 7. Null or empty numbers map to table 0.
            if (string.IsNullOrEmpty(waybillNo))
            {
                return 0;
            }
            // LastOrDefault takes the final char, and ToInt is given 0 as its fallback for a final
            // char that is not a digit.
            string result = waybillNo.LastOrDefault().ToString();
            return result.ToInt(0);
        }

        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example A'B becomes A''B. Null passes through, and string.Format then renders it as
            // an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Queues an operation count row in t_exp_operation_count_N, using the same last-digit rule
        /// as the waybill check tables. Unlike InsertExpWayBillCheck, no OpCode is exempt, so a row
        /// with the same waybill number and OpCode is never added twice and 0 is returned for it.
        /// </summary>
        public static int InsertOperationCount(ExpOperationCountModel dataOperationCount)
        {
            string sql = string.Format("select count(*) from t_exp_operation_count_{0} where WaybillNo='{1}' and OpCode='{2}'", ExpWayBillCheckTabelIndex(dataOperationCount.WaybillNo), SqlEscape(dataOperationCount.WaybillNo), dataOperationCount.OpCode);
            if (SQLiteHelper.SearchResult(sql) == 0)
            {
                int tickCount = Environment.TickCount;
                sql = string.Format("insert into t_exp_operation_count_{0}(Id,WaybillNo,OpCode,Request,Status,Response,ModifyTime,CreateTime,DeviceType,EXTEND1,EXTEND2,EXTEND3,EXTEND4,EXTEND5,EXTEND6) values(@Id,@WaybillNo,@OpCode,@Request,@Status,@Response,@ModifyTime,@CreateTime,@DeviceType, @EXTEND1,@EXTEND2,@EXTEND3,@EXTEND4,@EXTEND5,@EXTEND6)", ExpWayBillCheckTabelIndex(dataOperationCount.WaybillNo));
                SQLiteParameter[] parameters =
                {
                new SQLiteParameter("@Id",dataOperationCount.Id),
                new SQLiteParameter("@WaybillNo", dataOperationCount.WaybillNo),
                new SQLiteParameter("@OpCode", dataOperationCount.OpCode),
                new SQLiteParameter("@Request", dataOperationCount.Request),
                new SQLiteParameter("@Status", dataOperationCount.Status),
                new SQLiteParameter("@Response", dataOperationCount.Response),
                new SQLiteParameter("@ModifyTime", dataOperationCount.ModifyTime),
                new SQLiteParameter("@CreateTime", dataOperationCount.CreateTime),
                new SQLiteParameter("@DeviceType", dataOperationCount.DeviceType),
                new SQLiteParameter("@EXTEND1", dataOperationCount.EXTEND1),
                new SQLiteParameter("@EXTEND2", dataOperationCount.EXTEND2),
                new SQLiteParameter("@EXTEND3", dataOperationCount.EXTEND3),
                new SQLiteParameter("@EXTEND4", dataOperationCount.EXTEND4),
                new SQLiteParameter("@EXTEND5", dataOperationCount.EXTEND5),
                new SQLiteParameter("@EXTEND6", dataOperationCount.EXTEND6)
                };

                int result =  SQLiteHelper.ExecuteNonQuery(sql, parameters);
                int tickCountAfter = Environment.TickCount;
                if (tickCountAfter - tickCount > 2000)
                {
                    LogHelper.WriteLog(string.Format("SqLite插入操作量数据耗时超过2秒钟，实际耗时:{0}毫秒", tickCountAfter - tickCount));
                }

                return  result;
            }
            else
            {
                //已存在相同的记录
                return 0;
            }

        }


        /// <summary>
        /// Returns up to 200 operation count rows from table tableIndex with Status 0 that were
        /// created over an hour ago, oldest first. There is no retry limit in this filter. Any
        /// exception is swallowed without logging, and whatever rows were read before it are
        /// returned.
        /// </summary>
        public static List<ExpOperationCountModel> QueryCompensateForOperationCount(int tableIndex)
        {
            List<ExpOperationCountModel> listDataUpload = new List<ExpOperationCountModel>();
            try
            {
                string sqlStr = string.Format("select * from t_exp_operation_count_{0} where datetime('now', '-{1} hour','localtime') > datetime(CreateTime) and Status = 0 order by CreateTime limit 200 ", tableIndex, 1);
                // A closed connection skips the query, logs the function name and returns an empty
                // list.
                if (SQLiteHelper.connection.State == System.Data.ConnectionState.Open)
                {
                    using (new SQLiteConnectionWrapper(sqlStr))
                    {

                        using (SQLiteCommand sqlCommand = new SQLiteCommand(SQLiteHelper.connection))
                        {
                            sqlCommand.CommandText = sqlStr;
                            using (SQLiteDataReader sqlDataReader = sqlCommand.ExecuteReader())
                            {
                                while (sqlDataReader.Read())
                                {
                                    listDataUpload.Add(new ExpOperationCountModel
                                    {
                                        CreateTime = (sqlDataReader["CreateTime"]).ToStringExtens(),
                                        Id = (sqlDataReader["Id"]).ToStringExtens(),
                                        ModifyTime = (sqlDataReader["ModifyTime"]).ToStringExtens(),
                                        Request = (sqlDataReader["Request"]).ToStringExtens(),
                                        WaybillNo = (sqlDataReader["WaybillNo"]).ToStringExtens(),
                                        Response = (sqlDataReader["Response"]).ToStringExtens(),
                                        Status = (sqlDataReader["Status"]).ToStringExtens().ToInt(0),
                                        OpCode = (sqlDataReader["OpCode"]).ToStringExtens().ToInt(0)
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("数据库处于关闭状态,函数名【QueryCompensateForOperationCount】", "");
                }    
            }
            catch (Exception)
            {
            }
            return listDataUpload;
        }

        /// <summary>
        /// 存储上传设备状态信息
        /// </summary>
        /// <param name="DataDeviceStatus"></param>
        /// <returns></returns>
        public static int InsertDeviceStatusData(ExpDeviceStatusModel DataDeviceStatus)
        {
            // SaveTime acts as the key. A record is inserted only when no row has the same
            // SaveTime, otherwise 0 is returned, and UpdateDeviceStatusStatus later finds the row
            // by that value.
            string sql = string.Format("select count(*) from {0} where SaveTime='{1}'", "t_exp_device_status", SqlEscape(DataDeviceStatus.SaveTime));
            if (SQLiteHelper.SearchResult(sql) == 0)
            {
                int tickCount = Environment.TickCount;
                sql = string.Format("insert into {0}(Id,SaveTime,Status,Request,Response,EXTEND1,EXTEND2,EXTEND3) values(@Id,@SaveTime,@Status,@Request,@Response,@EXTEND1,@EXTEND2,@EXTEND3)", "t_exp_device_status");
                SQLiteParameter[] parameters =
                {
                new SQLiteParameter("@Id",DataDeviceStatus.Id),
                new SQLiteParameter("@SaveTime", DataDeviceStatus.SaveTime),
                new SQLiteParameter("@Status", DataDeviceStatus.Status),
                new SQLiteParameter("@Request", DataDeviceStatus.Request),
                new SQLiteParameter("@Response", DataDeviceStatus.Response),
                new SQLiteParameter("@EXTEND1", DataDeviceStatus.EXTEND1),
                new SQLiteParameter("@EXTEND2", DataDeviceStatus.EXTEND2),
                new SQLiteParameter("@EXTEND3", DataDeviceStatus.EXTEND3)
                };
                int result = SQLiteHelper.ExecuteNonQuery(sql, parameters);
                int tickCountAfter = Environment.TickCount;
                if (tickCountAfter - tickCount > 2000)
                {
                    LogHelper.WriteLog(string.Format("SqLite插入设备状态数据耗时超过2秒钟，实际耗时:{0}毫秒", tickCountAfter - tickCount));
                }
                return result;

            }
            else
            {
                //已存在相同的记录
                return 0;
            }
        }


        /// <summary>
        /// 更新上传设备状态信息的状态
        /// </summary>
        /// <param name="strStatus"></param>
        /// <param name="strSaveTime"></param>
        /// <returns></returns>
        public static int UpdateDeviceStatusStatus(string strStatus, string strSaveTime = "0")
        {
            // Sets Status on every row whose SaveTime equals strSaveTime and returns how many
            // changed. The default "0" only matches rows saved with that literal value.
            int tickCount = Environment.TickCount;
            string sql = string.Format("update t_exp_device_status set Status=@Status where SaveTime = @SaveTime");
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@Status", strStatus),
                new SQLiteParameter("@SaveTime", strSaveTime),
            };
            int result = SQLiteHelper.ExecuteNonQuery(sql, parameters);
            int tickCountAfter = Environment.TickCount;
            if (tickCountAfter - tickCount > 2000)
            {
                LogHelper.WriteLog(string.Format("SqLite更新设备状态数据耗时超过2秒钟，实际耗时:{0}毫秒", tickCountAfter - tickCount));
            }
            return result;
        }


        /// <summary>
        /// Returns up to 200 device status rows with Status 1, ordered by SaveTime as stored. The
        /// order is oldest first only if SaveTime text sorts in time order.
        /// </summary>
        public static List<ExpDeviceStatusModel> QueryCompensateForDeviceStatus()
        {
            List<ExpDeviceStatusModel> listDataUpload = new List<ExpDeviceStatusModel>();
            try
            {
                string sqlStr = string.Format("select * from t_exp_device_status where Status = 1 order by SaveTime limit 200 ");
                if (SQLiteHelper.connection.State == System.Data.ConnectionState.Open)
                {
                    using (new SQLiteConnectionWrapper(sqlStr))
                    {

                        using (SQLiteCommand sqlCommand = new SQLiteCommand(SQLiteHelper.connection))
                        {
                            sqlCommand.CommandText = sqlStr;
                            using (SQLiteDataReader sqlDataReader = sqlCommand.ExecuteReader())
                            {
                                while (sqlDataReader.Read())
                                {
                                    listDataUpload.Add(new ExpDeviceStatusModel
                                    {
                                        SaveTime = (sqlDataReader["SaveTime"]).ToStringExtens(),
                                        Id = (sqlDataReader["Id"]).ToStringExtens(),
                                        Status = (sqlDataReader["Status"]).ToStringExtens().ToInt(0),
                                        Request = (sqlDataReader["Request"]).ToStringExtens(),
                                        Response = (sqlDataReader["Response"]).ToStringExtens()
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("数据库处于关闭状态,函数名【QueryCompensateForDeviceStatus】", "");
                }    
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库执行异常：" + ex);
            }
            return listDataUpload;
        }




        /// <summary>
        /// Runs SQLite VACUUM, which rebuilds the database file and drops free pages, only when the
        /// shared connection is open. SQLite errors are logged, and other exception types reach the
        /// caller.
        /// </summary>
        public static void CompressDb()
        {
            // 此处仅仅保证数据库连接有效
            if (SQLiteHelper.connection.State == System.Data.ConnectionState.Open)
            {
                using (new SQLiteConnectionWrapper("VACUUM"))
                {
                    String sqlVacuum = string.Format("VACUUM");
                    using (SQLiteCommand sqlCommand = new SQLiteCommand(sqlVacuum, SQLiteHelper.connection))
                    {
                        try
                        {
                            sqlCommand.ExecuteNonQuery();
                        }
                        catch (SQLiteException sqlException)
                        {
                            LogHelper.WriteLog(sqlException.ToString(), "-task");
                        }
                    }
                }
            }
            else
            {
                LogHelper.WriteLog("数据库处于关闭状态，函数名【CompressDb】", "");
            }
        }

        public static void DataDbIntegrityChecking()
        {
            try
            {
                bool bNeedDelete = false;

                if (SQLiteHelper.connection.State == System.Data.ConnectionState.Open)
                {
                    using (new SQLiteConnectionWrapper("PRAGMA quick_check"))
                    {
                        using (SQLiteCommand sqlCommand = new SQLiteCommand(SQLiteHelper.connection))
                        {
                            sqlCommand.CommandText = "PRAGMA quick_check";
                            using (SQLiteDataReader sqlDataReader = sqlCommand.ExecuteReader())
                            {
                                while (sqlDataReader.Read())
                                {
                                    if ((sqlDataReader["quick_check"]).ToStringExtens() != "ok")
                                    {
                                        bNeedDelete = true;
                                        LogHelper.WriteLog("codevision_new.db已损坏", "");
                                        break;
                                    }
                                }
                                sqlDataReader.Close();
                            }
                        }
                    }
                }

                if (bNeedDelete)
                {
                    // The path is written with backslashes and then converted to the platform
                    // separator, so it also works where '/' is the separator. ConfigRelativePath
                    // must end with a separator, because "data" is appended directly.
                    string strDbFileFullName = (ConfigurationManager.AppSettings["ConfigRelativePath"].ToString() + "data\\codevision_newest.db").Replace('\\', Path.DirectorySeparatorChar);
                    if (File.Exists(strDbFileFullName))
                    {
                        File.Delete(strDbFileFullName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("DataDbIntegrityChecking error: " + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Deletes every row with this waybill number from its last-digit table and returns how
        /// many were removed. An exception is logged and -1 is returned, so callers can tell a
        /// failure from zero matches.
        /// </summary>
        public static int DeleteRecordByWaybillNo(string WaybillNo)
        {
            try
            {
                int tickCount = Environment.TickCount;
                // SqlEscape keeps a quote inside the number from ending the literal early. A null
                // number is compared as an empty string in table 0.
                int result = SQLiteHelper.ExecuteNonQuery(string.Format("delete from t_exp_waybill_check_{0} where WaybillNo = '{1}'", ExpWayBillCheckTabelIndex(WaybillNo), SqlEscape(WaybillNo)));
                int tickCountAfter = Environment.TickCount;
                if (tickCountAfter - tickCount > 2000)
                {
                    LogHelper.WriteLog(string.Format("SqLite删除某条记录耗时超过2秒钟，实际时间:{0}毫秒, 单号{1}", tickCountAfter - tickCount, WaybillNo, ""));
                }
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SqLite删除某条记录失败, 单号" + WaybillNo + ", 函数名【DeleteRecordByWaybillNo】，异常详情" + ex.ToString(), "");
                return -1;
            }
        }
    }
}
