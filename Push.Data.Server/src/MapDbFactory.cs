/*
 * Runs single-row and batch inserts, updates and deletes, plus counts, existence checks and
 * selects, for the mapped table an IMapParameter describes. Each method builds a query with the
 * matching Db*Builder over pa.Schema, pa.Parameters and pa.Fmt, turns it into a DbCommand with
 * pa.BuildCommand and executes it through DbManager on the connection named by
 * pa.DbConfig.ConfigKey. Writes run inside DbManager.Transaction with ReadWrite intention; on the
 * same connection they bump DbCounter, call the matching ExtraHelper hook and raise dbConn.Buffer
 * for the table. Reads run through DbManager.Execute and may add a lock hint chosen by
 * CalcLockMode. Results leave the delegates through captured locals.
 */
using System;
using System.Data;
using Push.Data.Query;
using Push.Core;
using Push.Data.Mapping;
using Push.Utils;

namespace Push.Data.Server
{
    /// <summary>
    /// 映射数据库工厂
    /// </summary>
    public static class MapDbFactory
    {
        #region Create

        /// <summary>
        /// 创建一条记录
        /// </summary>        
        /// <param name="pa">映射参数</param>        
        /// <param name="info">对象:表的实体。类型须为实体类型,典型如Info、可空Record或RecordInfo</param>
        /// <returns>影响的行数</returns>
        /// <exception cref="WarnException"></exception>
        public static int Create(IMapParameter pa, object info)
        {
            // The builder is created before the formatter flags are set, but the query is built
            // only after them. Every method here sets both TableRenamed and IgnoreInvalid on
            // pa.Fmt itself (false and false for writes, true and false for reads), so a value
            // left by an earlier call on the same pa does not carry over.
            DbInsertBuilder builder = new DbInsertBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            // The query and command are built outside the try, so errors from building them
            // propagate without the duplicate-key translation below.
            ISqlQuery query = builder.Build(info);
            DbCommand command = pa.BuildCommand(query);
            try
            {
                // The insert, the identity read, the counter, the hook and the buffer update share
                // one transaction on one connection, so an exception from any of these steps
                // reaches the catch below.
                DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
                {
                    result = dbConn.ExecuteNonQuery(command);
                    // The identity is read only when the table has an IdentityRead key, and it is
                    // read on the same connection right after the insert, inside the same
                    // delegate.
                    if (pa.DbTable.HasIdentityRead())
                    {
                        object idValue = dbConn.ExecuteScalar(new DbCommand("SELECT @@IDENTITY"));
                        // A DBNull result leaves info unchanged; any other value is written by
                        // FillIdentity into each IdentityRead key of info.
                        if (idValue != DBNull.Value)
                            FillIdentity(pa, info, idValue);
                    }

                    // The counter is raised by the row count that ExecuteNonQuery reported, for
                    // example 1 for a normal single insert.
                    DbCounter.Inc_Insert(result);

                    // OnCreate runs after FillIdentity, so the hook sees the generated key value.
                    ExtraHelper.OnCreate(pa, info);

                    // Buffer.Increase gets the table name and the same affected count that was
                    // given to DbCounter.
                    dbConn.Buffer.Increase(pa.DbTable.Name, result);
                }, DbIntention.ReadWrite);
            }
            catch (Exception x)
            {
                Exception e = x;
                // This loop peels off ShellException and TargetInvocationException layers so that
                // e is the innermost cause the checks below test; for example,
                // ShellException(TargetInvocationException(KeyRepeatException)) becomes the
                // KeyRepeatException. A layer with no inner exception ends the loop at null, and
                // null matches none of the checks.
                while (e is ShellException || e is global::System.Reflection.TargetInvocationException)
                {
                    e = e.InnerException;
                }

                // A primary-key duplicate becomes WarnException 1080011 only when info is a
                // RecordInfo, whose schema description and key title fill the message together
                // with the table. For other entity types it falls through to the generic wrap at
                // the end.
                if (e is KeyRepeatException && info is RecordInfo)
                {
                    RecordInfo thisInfo = info as RecordInfo;
                    throw new WarnException(1080011, string.Format(R.G(108015001, ""), thisInfo.Schema.Description, pa.DbTable, thisInfo.KeyTitle));
                }

                if (e is IndexRepeatException && info is RecordInfo)
                { 
                    IndexRepeatException repeatX = e as IndexRepeatException;
                    RecordInfo thisInfo = info as RecordInfo;
                    string cMsg = string.Empty;
                    // The unique-index definition is looked up by the table name and by the index
                    // name the exception carries; if none is found, cMsg stays empty.
                    DbUniqueIndex dbUniqueIndex = DbModel.GetUniqueIndex(pa.DbTable.Name, repeatX.IndexName);
                    if (dbUniqueIndex != null)
                    {
                        // The same record is added to the macro data twice, once under an empty
                        // name and once under the table name, before the index's FailMsg is
                        // interpreted.
                        MacroData macroData = new MacroData();
                        macroData.Values.Add(new MacroRecordInfo(string.Empty, thisInfo));
                        macroData.Values.Add(new MacroRecordInfo(pa.DbTable.Name, thisInfo));
                        cMsg = Macro.Interpret(dbUniqueIndex.FailMsg, macroData);
                    }

                    // A non-empty interpreted message becomes a WarnException with the same code
                    // as the key case. An empty one, including the case where no index definition
                    // was found, is rethrown as a ShellException around the IndexRepeatException's
                    // inner exception.
                    if (cMsg.IsNotEmpty())
                        throw new WarnException(1080011, cMsg);

                    throw new ShellException((e as IndexRepeatException).InnerException);
                }

                // Every other failure is rethrown as a single new ShellException around the
                // unwrapped cause; the outer layers stripped above are not kept.
                throw new ShellException(e);
            }

            // This line is reached only when no exception escaped, so a failed insert leaves
            // info's pending changes unaccepted.
            if (info is IDataChanged)
                (info as IDataChanged).AcceptChanges();

            
            return result;
        }

        /// <summary>
        /// 填充标识值
        /// </summary>
        /// <param name="pa"></param>
        /// <param name="info"></param>
        /// <param name="idValue"></param>
        private static void FillIdentity(IMapParameter pa, object info, object idValue)
        {
            // Entities exposing IDataMapping are updated through their value array. The array is
            // read with Mapping(), the identity is stored at the slot the entity's own schema
            // gives for the key's MapName, and the array is written back with Mapping(values). A
            // key whose MapName has no slot (index -1) is skipped.
            if (info is IDataMapping)
            {
                RecordSchema schema = (info as IDataMapping).Schema;
                object[] values = (info as IDataMapping).Mapping();
                foreach (IMapKey mapKey in pa.Schema.Keys)
                {
                    // Only keys whose database key rule is IdentityRead receive the value; the
                    // other keys of a composite key keep their own values.
                    DbKeyColumn dbKeyColumn = pa.DbTable.GetDbKey(mapKey.DbColumn);
                    if (dbKeyColumn.KeyRule == DbKeyRule.IdentityRead)
                    {
                        int nIndex = schema.MappingIndex(mapKey.MapName);
                        if (nIndex == -1)
                            continue;
                        values[nIndex] = idValue;
                        (info as IDataMapping).Mapping(values);
                    }
                }
            }
            else
            {
                // Entities without IdentityRead mapping get the value through IMapKey.SetValue,
                // with the same IdentityRead filter.
                foreach (IMapKey mapKey in pa.Schema.Keys)
                {
                    DbKeyColumn dbKeyColumn = pa.DbTable.GetDbKey(mapKey.DbColumn);
                    if (dbKeyColumn.KeyRule == DbKeyRule.IdentityRead)
                    {
                        mapKey.SetValue(info, idValue);
                    }
                }
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="pa"></param>
        /// <param name="info">对象:表的实体。类型须为实体类型,典型如Info、可空Record或RecordInfo</param>
        /// <returns>影响的行数 无变更列:0</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        public static int Update(IMapParameter pa, object info)
        {
            // The timestamp check runs before any query is built or any connection is opened, and
            // it may throw the timestamp exceptions declared above.
            TimeStampManager.AssertTimeStamp(info);

            DbUpdateBuilder builder = new DbUpdateBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            ISqlQuery query = null;
            // When the global UpdateChanged switch is Open, only changed columns go into the query
            // and nColumns reports how many there are. With none changed, the method returns 0
            // without opening a transaction, firing OnUpdate or calling AcceptChanges. Otherwise
            // the full Build is used whether or not anything changed.
            if (DbConfig.State.UpdateChanged == DbRunState.Open)
            {
                int nColumns;
                query = builder.BuildByChanged(info, out nColumns);
                if (nColumns == 0)
                    return 0;
            }
            else
                query = builder.Build(info);

            int result = 0;

            // Write commands are built before the connection is obtained; only reads need the
            // connection first, to pick a lock hint.
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Update(result);

                ExtraHelper.OnUpdate(pa, info);

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            // Changes are accepted after a successful transaction even when result is 0 because no
            // row matched, so 0 can mean either no changed columns or no matching row.
            if (info is IDataChanged)
                (info as IDataChanged).AcceptChanges();

            return result;
        }

        /// <summary>
        /// 按列更新一条记录
        /// </summary>
        /// <param name="pa"></param>
        /// <param name="info">对象:表的实体。类型须为实体类型,典型如Info、可空Record或RecordInfo</param>
        /// <param name="uptColumns">更新的列</param>
        /// <returns>成功:1 失败:0 无列:-1</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        /// <exception cref="DbMapException">未定义的数据库表列:{0}</exception>
        /// <exception cref="DbMapException">忽略的系统字段</exception>
        /// <exception cref="DmlException">列:{0}不属于表:{1}</exception>
        public static int Update(IMapParameter pa, object info, params string[] uptColumns)
        {
            // An empty column list returns -1 before the timestamp check or any database work,
            // which keeps it distinct from 0, meaning no row was updated.
            if (uptColumns.IsEmpty())
                return -1;

            TimeStampManager.AssertTimeStamp(info);

            DbUpdateBuilder builder = new DbUpdateBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            // The same uptColumns list limits the query here and is passed to OnUpdate below, so
            // the hook receives exactly the columns that were written.
            ISqlQuery query = builder.BuildByColumns(info, uptColumns);
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Update(result);

                ExtraHelper.OnUpdate(pa, info, uptColumns);

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            if (info is IDataChanged)
                (info as IDataChanged).AcceptChanges();

            return result;
        }

        /// <summary>
        /// 按列更新一条记录
        /// </summary>        
        /// <param name="pa"></param>
        /// <param name="info">对象:表的实体。类型须为实体类型,典型如Info、可空Record或RecordInfo</param>
        /// <param name="uptColumns">更新的列</param>
        /// <returns>成功:1 失败:0 无列:-1</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        /// <exception cref="DbMapException">未定义的数据库表列:{0}</exception>
        /// <exception cref="DbMapException">忽略的系统字段</exception>
        /// <exception cref="DmlException">列:{0}不属于表:{1}</exception>
        public static int Update(IMapParameter pa, object info, params DbColumn[] uptColumns)
        {
            // This overload follows the string overload step for step; only the column type passed
            // to BuildByColumns and OnUpdate differs.
            if (uptColumns.IsEmpty())
                return -1;

            TimeStampManager.AssertTimeStamp(info);

            DbUpdateBuilder builder = new DbUpdateBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            ISqlQuery query = builder.BuildByColumns(info, uptColumns);
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Update(result);

                ExtraHelper.OnUpdate(pa, info, uptColumns);

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            if (info is IDataChanged)
                (info as IDataChanged).AcceptChanges();

            return result;
        }

        #endregion

        #region Delete

        /// <summary>
        /// 删除一条记录
        /// </summary>        
        /// <param name="pa"></param>
        /// <param name="info">对象:表的实体。类型须为实体类型,典型如Info、可空Record或RecordInfo</param>
        /// <returns>成功:1 失败:0</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        public static int Delete(IMapParameter pa, object info)
        {
            // Deletion asserts the timestamp just as Update does, then builds the delete query
            // from info.
            TimeStampManager.AssertTimeStamp(info);

            DbDeleteBuilder builder = new DbDeleteBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            ISqlQuery query = builder.Build(info);
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Delete(result);

                ExtraHelper.OnDelete(pa, info);

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            // info's change state is not accepted here; the count comes straight from
            // ExecuteNonQuery, for example 0 when no row matched.
            return result;
        }

        #endregion
        
        #region Create

        /// <summary>
        /// 创建多行记录
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="pa"></param>
        /// <param name="recordTable"></param>
        /// <returns>影响的行数</returns>
        /// <exception cref="WarnException">不支持的数据类型</exception>
        public static int Create<TInfo>(IMapParameter pa, RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            // Tables with an IdentityRead key are rejected with WarnException 1080018 before
            // anything is built. The whole table becomes one query that runs once, and no identity
            // is read back per row as the single-record Create does.
            if (pa.DbTable.HasIdentityRead())
                throw new WarnException(1080018, R.G(108015002, ""));

            DbInsertBuilder builder = new DbInsertBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            ISqlQuery query = builder.Build<TInfo>(recordTable);
            DbCommand command = pa.BuildCommand(query);
            // There is no catch in this method, so a duplicate-key error here is not turned into a
            // WarnException as it is in the single-record Create.
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Insert(result);

                // OnCreate runs once per row, inside the same transaction, after the single
                // statement has executed; result is the total count, for example 3 for three
                // inserted rows.
                foreach (TInfo info in recordTable)
                {
                    ExtraHelper.OnCreate(pa, info);
                }

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            // Each row's changes are accepted only after the transaction has finished without an
            // exception.
            foreach (TInfo info in recordTable)
            {
                info.AcceptChanges();
            }
            
            return result;
        }
        #endregion

        #region Update

        /// <summary>
        /// 更新多行记录
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="pa"></param>
        /// <param name="recordTable"></param>
        /// <param name="uptColumns">更新的列</param>
        /// <returns>成功:更新的行数 无列:-1</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        /// <exception cref="DbMapException">未定义的数据库表列:{0}</exception>
        /// <exception cref="DbMapException">忽略的系统字段</exception>
        /// <exception cref="DmlException">列:{0}不属于表:{1}</exception>
        public static int Update<TInfo>(IMapParameter pa, RecordTable<TInfo> recordTable, params string[] uptColumns) where TInfo : RecordInfo
        {
            // An empty column list returns -1 before any row is checked.
            if (uptColumns.IsEmpty())
                return -1;

            // Every row's timestamp is asserted before the query is built, so one failing row
            // stops the whole batch before the database is touched.
            foreach (TInfo info in recordTable)
            {
                TimeStampManager.AssertTimeStamp(info);
            }

            DbUpdateBuilder builder = new DbUpdateBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            // All rows become one query that runs once. result is the total affected count, which
            // can be lower than the row count when some rows match nothing.
            ISqlQuery query = builder.BuildByColumns<TInfo>(recordTable, uptColumns);
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Update(result);

                // OnUpdate runs for every row with the same column list, whether or not that row
                // was matched.
                foreach (TInfo info in recordTable)
                {
                    ExtraHelper.OnUpdate(pa, info, uptColumns);
                }

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            foreach (TInfo info in recordTable)
            {
                info.AcceptChanges();
            }

            return result;
        }
        /// <summary>
        /// 更新多行记录
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="pa"></param>
        /// <param name="recordTable"></param>
        /// <param name="uptColumns">更新的列</param>
        /// <returns>成功:更新的行数 无列:-1</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        /// <exception cref="DbMapException">未定义的数据库表列:{0}</exception>
        /// <exception cref="DbMapException">忽略的系统字段</exception>
        /// <exception cref="DmlException">列:{0}不属于表:{1}</exception>
        public static int Update<TInfo>(IMapParameter pa, RecordTable<TInfo> recordTable, params DbColumn[] uptColumns) where TInfo : RecordInfo
        {
            // Same flow as the string-column batch update, with DbColumn values passed to the
            // builder and to the hook.
            if (uptColumns.IsEmpty())
                return -1;

            foreach (TInfo info in recordTable)
            {
                TimeStampManager.AssertTimeStamp(info);
            }

            DbUpdateBuilder builder = new DbUpdateBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            ISqlQuery query = builder.BuildByColumns<TInfo>(recordTable, uptColumns);
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Update(result);

                foreach (TInfo info in recordTable)
                {
                    ExtraHelper.OnUpdate(pa, info, uptColumns);
                }

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            foreach (TInfo info in recordTable)
            {
                info.AcceptChanges();
            }

            return result;
        }

        #endregion

        #region Delete

        /// <summary>
        /// 删除多行记录
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="pa"></param>
        /// <param name="recordTable"></param>
        /// <returns>成功:删除的行数 失败:0</returns>
        /// <exception cref="TimeStampMissException"></exception>
        /// <exception cref="TimeStampInvalidException"></exception>
        public static int Delete<TInfo>(IMapParameter pa, RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            // All timestamps are checked first, so one failing row aborts the batch before any SQL
            // runs.
            foreach (TInfo info in recordTable)
            {
                TimeStampManager.AssertTimeStamp(info);
            }

            DbDeleteBuilder builder = new DbDeleteBuilder(pa.Schema, pa.Parameters, pa.Fmt);
            pa.Fmt.TableRenamed = false;
            pa.Fmt.IgnoreInvalid = false;

            int result = 0;

            ISqlQuery query = builder.Build<TInfo>(recordTable);
            DbCommand command = pa.BuildCommand(query);
            DbManager.Transaction(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                result = dbConn.ExecuteNonQuery(command);
                DbCounter.Inc_Delete(result);

                // OnDelete runs for every row inside the transaction. Unlike batch Create and
                // Update, the rows' changes are not accepted afterwards.
                foreach (TInfo info in recordTable)
                {
                    ExtraHelper.OnDelete(pa, info);
                }

                dbConn.Buffer.Increase(pa.DbTable.Name, result);
            }, DbIntention.ReadWrite);

            return result;
        }
        #endregion

        #region Count

        /// <summary>
        /// Counts the rows that match findPa.Criterias, reading through DbManager.Execute with the
        /// intention from options instead of ReadWrite.
        /// </summary>
        public static int Count(FindOptions options, IMapParameter pa, FindPa findPa)
        {
            // Read builders also receive options, and reads set TableRenamed to true, unlike the
            // writes.
            DbSelectBuilder builder = new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            int nResult = 0;

            ISqlQuery query = builder.GetCount(findPa.Criterias);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                // The lock mode depends on the transaction state of the connection actually
                // obtained, so it is chosen inside the delegate. The command is built only after
                // SetLock has changed the query.
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                // The scalar count is converted with VHelper.ToInt before it leaves the delegate.
                nResult = VHelper.ToInt(dbConn.ExecuteScalar(command));
            }, options.Intention);

            return nResult;
        }
        #endregion

        #region Exists

        /// <summary>
        /// 是否存在给定键值的记录
        /// </summary>        
        /// <param name="pa">映射参数</param>
        /// <returns>存在:true 不存在:false</returns>
        /// <exception cref="DbMapException"></exception>
        public static bool Exists(FindOptions options, IMapParameter pa, FindKey fKey)
        {
            DbSelectBuilder builder = new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            int nResult = 0;

            // This counts the rows with the given key instead of selecting them; any count above 0
            // makes Exists return true.
            ISqlQuery query = builder.GetCountByKey(fKey.Key);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                nResult = VHelper.ToInt(dbConn.ExecuteScalar(command));
            }, options.Intention);

            return nResult > 0;
        }

        /// <summary>
        /// 计算锁模式
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private static LockMode CalcLockMode(DbConnection dbConn, FindOptions options)
        {
            // Locks are requested only inside a transaction whose isolation level is not
            // ReadUncommitted. Outside a transaction, or at ReadUncommitted, the result is NoLock
            // whatever the purpose.
            if (dbConn.InTransaction && dbConn.TransactionLevel != IsolationLevel.ReadUncommitted)
            {
                // The Default purpose locks exclusively only when the global
                // Transaction_Find_For_Update switch is Open. For example, a ReadCommitted
                // transaction with Purpose Default gives NoLock when the switch is closed and
                // ExclusiveLock when it is open.
                if (options.Purpose == FindPurpose.Default)
                {
                    if (DbConfig.State.Transaction_Find_For_Update == DbRunState.Open)
                        return LockMode.ExclusiveLock;
                }
                else
                {
                    // Explicit purposes map directly: Query gives NoLock, Share gives ShareLock
                    // and Update gives ExclusiveLock; any other value falls through to NoLock.
                    if (options.Purpose == FindPurpose.Query)
                    {
                        return LockMode.NoLock;
                    }
                    else if (options.Purpose == FindPurpose.Share)
                    {
                        return LockMode.ShareLock;
                    }
                    else if (options.Purpose == FindPurpose.Update)
                    {
                        return LockMode.ExclusiveLock;
                    }
                }
            }

            // This line is reached outside a transaction, at ReadUncommitted, for Default when the
            // switch is not Open, and for any purpose not listed above.
            return LockMode.NoLock;
        }
        #endregion

        #region Find
        #region ByPrimaryKey

        /// <summary>
        /// 根据给定键值查找
        /// </summary>        
        /// <param name="pa">映射参数</param>        
        /// <returns>DataRow</returns>
        /// <exception cref="DbMapException"></exception>
        public static DataRow FindByPrimaryKey(FindOptions options, IMapParameter pa, FindKey fKey)
        {
            DbSelectBuilder builder = new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            // The key query is built once, outside the delegate; CalcLockMode and SetLock then
            // adjust it for the connection, as in Count.
            ISqlQuery query = builder.FindByKey(fKey.Key);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                // The result set lands in dt through the captured local, which is read after
                // Execute returns.
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            // Only the first row is returned, or null when the key matched nothing, so callers
            // must handle null.
            if (dt.Rows.Count > 0)
                return dt.Rows[0];

            return null;
        }

        #endregion

        #region FindFirst

        /// <summary>
        /// 查找第一条记录(若无查询条件，则返回第一条记录)
        /// </summary>        
        /// <param name="pa">映射参数</param>        
        /// <returns>DataRow</returns>
        /// <exception cref="DbMapException"></exception>
        public static DataRow FindFirst(FindOptions options, IMapParameter pa, FindPa findPa)
        {
            DbSelectBuilder builder = new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            // findPa.Orders decides which matching row comes first; only row 0 of the result is
            // used, and null is returned when there is none.
            ISqlQuery query = builder.FindFirst(findPa.Orders, findPa.Criterias);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            if (dt.Rows.Count > 0)
                return dt.Rows[0];

            return null;
        }

        #endregion FindFirst

        #region FindAll

        /// <summary>
        /// 查找记录(若无查询条件，则返回全部记录)
        /// </summary>        
        /// <param name="pa">映射参数</param>        
        /// <returns>DataTable</returns>
        /// <exception cref="DbMapException"></exception>
        public static DataTable FindAll(FindOptions options, IMapParameter pa, FindPa findPa)
        {
            DbSelectBuilder builder = new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            // Unlike FindFirst, the whole DataTable is returned with no row check.
            ISqlQuery query = builder.FindAll(findPa.Orders, findPa.Criterias);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            return dt;
        }

        /// <summary>
        /// 查找记录(若无查询条件，则返回全部记录)
        /// </summary>        
        /// <param name="pa">映射参数</param>        
        /// <returns>DataTable</returns>
        /// <exception cref="DbMapException"></exception>
        /// <exception cref="WarnException">该数据库不支持top</exception>
        public static DataTable FindAll(FindOptions options, IMapParameter pa, FindPa findPa, int topCount)
        {
            DbSelectBuilder builder = new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            // topCount is passed ahead of the orders and criteria; the declared WarnException
            // covers databases that do not support top.
            ISqlQuery query = builder.FindAll(topCount, findPa.Orders, findPa.Criterias);

            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            return dt;
        }
        #endregion FindAll
        #endregion

        #region 部分列查找

        #region ByPrimaryKey

        /// <summary>
        /// 根据给定的键值查询,返回主键列
        /// </summary>        
        /// <returns>DataRow</returns>
        /// <exception cref="DbMapException">版本:{0}未实现接口:ISqlMakeSchema</exception>
        public static DataRow FindByPrimaryKey(FindOptions options, IMapParameter pa, ByKey byKey)
        {
            // The partial builder also receives byKey itself, while FindByKey gets only byKey.Key.
            // The rest matches the full-row FindByPrimaryKey, including the first-row-or-null
            // result.
            DbPartialSelectBuilder builder = new DbPartialSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, byKey, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            ISqlQuery query = builder.FindByKey(byKey.Key);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            if (dt.Rows.Count > 0)
                return dt.Rows[0];

            return null;
        }
        #endregion

        #region FindFirst

        /// <summary>
        /// 查找第一条记录(若无查询条件，则返回第一条记录)
        /// </summary>        
        /// <returns>DataRow</returns>
        /// <exception cref="DbMapException">版本:{0}未实现接口:ISqlMakeSchema</exception>
        public static DataRow FindFirst(FindOptions options, IMapParameter pa, ByCriterias byCriterias)
        {
            // Same as the full-row FindFirst, except that byCriterias is also passed to the
            // builder as well as supplying the orders and criteria.
            DbPartialSelectBuilder builder = new DbPartialSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, byCriterias, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            ISqlQuery query = builder.FindFirst(byCriterias.Orders, byCriterias.Criterias);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            if (dt.Rows.Count > 0)
                return dt.Rows[0];

            return null;
        }
        #endregion FindFirst

        #region FindAll

        /// <summary>
        /// 查找记录(若无查询条件，则返回全部记录)
        /// </summary>        
        /// <returns>DataTable</returns>
        /// <exception cref="DbMapException">版本:{0}未实现接口:ISqlMakeSchema</exception>
        public static DataTable FindAll(FindOptions options, IMapParameter pa, ByCriterias byCriterias)
        {
            // Partial-column counterpart of FindAll: byCriterias goes to the builder, and its
            // orders and criteria go to FindAll.
            DbPartialSelectBuilder builder = new DbPartialSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, byCriterias, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            ISqlQuery query = builder.FindAll(byCriterias.Orders, byCriterias.Criterias);
            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            return dt;
        }

        /// <summary>
        /// 查找记录(若无查询条件，则返回全部记录)
        /// </summary>        
        /// <returns>DataTable</returns>
        /// <exception cref="DbMapException">版本:{0}未实现接口:ISqlMakeSchema</exception>
        /// <exception cref="WarnException">该数据库不支持top</exception>
        public static DataTable FindAll(FindOptions options, IMapParameter pa, ByCriterias byCriterias, int topCount)
        {
            DbPartialSelectBuilder builder = new DbPartialSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, byCriterias, options);
            pa.Fmt.TableRenamed = true;
            pa.Fmt.IgnoreInvalid = false;

            DataTable dt = null;

            // topCount goes to the partial builder's FindAll ahead of the orders and criteria, as
            // in the full-row overload.
            ISqlQuery query = builder.FindAll(topCount, byCriterias.Orders, byCriterias.Criterias);

            DbManager.Execute(pa.DbConfig.ConfigKey, delegate(DbConnection dbConn)
            {
                LockMode lockMode = CalcLockMode(dbConn, options);
                if (lockMode != LockMode.NoLock)
                    (query as SelectQuery).SetLock(lockMode);

                DbCommand command = pa.BuildCommand(query);
                dt = dbConn.ExecuteDataTable(command);
            }, options.Intention);

            return dt;
        }
        #endregion FindAll
        #endregion
    }
}
