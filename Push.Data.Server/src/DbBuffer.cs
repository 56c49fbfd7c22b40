/*
 * Defers side-effect handlers requested inside a transaction until commit, and runs them at once
 * when the connection is not in a transaction. There are four queues: once (last data wins), batch
 * (data appended), sorted (data appended, ordered at commit) and finish (run later on the thread
 * pool). Each queue keeps one entry per handler type, keyed by the type's FullName. Table version
 * increments are summed per table name. Commit drains the sorted, batch and once queues in that
 * order, each ordered by handler priority and then registration order, and then flushes the
 * version sums. CommitFinish hands the finish queue to the thread pool separately, and the
 * Commit*<THandle> methods flush a single handler early.
 */
namespace Push.Data.Server
{
    using Push.Core;
    using Push.Data.Mapping;
    using Push.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// 数据库操作的处理缓存，避免每次数据回滚时都要重复提交
    /// <para>这些操作是无法回滚的，所以需要事务提交成功后执行</para>
    /// 在一个事务中只操作一组的缓冲
    /// </summary>
    public class DbBuffer
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="connection">连接</param>
        public DbBuffer(IDbConnection connection)
        {
            this.Connection = connection;
            this.listOnce = new NamedCollection<DbOnceExecuting>();
            this.listBatch = new NamedCollection<DbBatchExecuting>();
            this.listSorted = new NamedCollection<DbSortedExecuting>();
            this.listFinish = new NamedCollection<DbFinishExecuting>();
            // A plain Dictionary mapping table name to the summed increment, flushed as a whole by
            // Commit.
            this.hashVersions = new Dictionary<string, long>();
        }
        /// <summary>
        /// 数据连接
        /// </summary>
        public IDbConnection Connection { get; }
        /// <summary>
        /// 当前的数据库操作处理缓冲
        /// </summary>
        public static DbBuffer Current => DbManager.GetOrCreateConnection(DbConfig.DefaultKey, DbIntention.ReadWrite).Buffer;
        #region 一次操作
        /// <summary>
        /// One DbOnceExecuting per handler type, each holding only the latest data object.
        /// </summary>
        private readonly NamedCollection<DbOnceExecuting> listOnce;
        /// <summary>
        /// 1：一次ID
        /// ----------------------
        /// 添加一次处理
        /// 相同处理编号只能保留一次数据
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        /// <param name="data">数据</param>
        public void AddOnce<THandle>(object data)
            where THandle : IDbOnceHandle, new()
        {
            // Outside a transaction, a fresh handler instance runs the data at once and nothing is
            // queued.
            if (this.Connection.InTransaction)
            {
                string name = typeof(THandle).FullName;
                // MappingIndex returns -1 when no entry has this name. The new entry is appended,
                // so its index is Count - 1.
                int index = this.listOnce.MappingIndex(name);
                if (index == -1)
                {
                    this.listOnce.Add(new DbOnceExecuting(name, new THandle()));
                    index = this.listOnce.Count - 1;
                }
                // Overwrites earlier data. AddOnce<H>(a) then AddOnce<H>(b) makes H execute once,
                // with b, at commit.
                this.listOnce[index].Data = data;
            }
            else
            {
                new THandle().Execute(data);
            }
        }
        /// <summary>
        /// 提交一次处理
        /// ------------------------------
        /// 提交之后移除
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        public void CommitOnce<THandle>()
            where THandle : IDbOnceHandle, new()
        {
            string name = typeof(THandle).FullName;
            int index = this.listOnce.MappingIndex(name);
            // Does nothing when H was never queued. DbOnceExecuting.Commit skips null data, and
            // the entry is removed so the later Commit does not run it again.
            if (index != -1)
            {
                this.listOnce[index].Commit();
                this.listOnce.RemoveAt(index);
            }
        }
        #endregion
        #region 批量操作
        /// <summary>
        /// One DbBatchExecuting per handler type, accumulating data across calls.
        /// </summary>
        private readonly NamedCollection<DbBatchExecuting> listBatch;
        /// <summary>
        /// 2：批处理ID
        /// ----------------------
        /// 添加批量处理
        /// 处理编号会合并参数数组
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        /// <param name="datas">参数数组</param>
        public void AddBatch<THandle>(params object[] datas)
            where THandle : IDbBatchHandle, new()
        {
            if (this.Connection.InTransaction)
            {
                string name = typeof(THandle).FullName;
                int index = this.listBatch.MappingIndex(name);
                if (index == -1)
                {
                    this.listBatch.Add(new DbBatchExecuting(name, new THandle()));
                    index = this.listBatch.Count - 1;
                }
                // Appends, so AddBatch<H>(a, b) then AddBatch<H>(c) leads to one H.Execute([a, b,
                // c]) at commit.
                this.listBatch[index].Datas.AddRange(datas);
            }
            else
            {
                // Outside a transaction each call runs its own array, without merging.
                new THandle().Execute(datas);
            }
        }
        /// <summary>
        /// 提交批量处理
        /// ------------------------------
        /// 提交之后移除
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        public void CommitBatch<THandle>()
            where THandle : IDbBatchHandle, new()
        {
            string name = typeof(THandle).FullName;
            int index = this.listBatch.MappingIndex(name);
            if (index != -1)
            {
                this.listBatch[index].Commit();
                // Removal after commit keeps the later Commit from seeing this handler.
                this.listBatch.RemoveAt(index);
            }
        }
        #endregion
        #region 排序操作
        /// <summary>
        /// One DbSortedExecuting per handler type. Its data is ordered only when it commits.
        /// </summary>
        private readonly NamedCollection<DbSortedExecuting> listSorted;
        /// <summary>
        /// 3：排序ID
        /// ---------------------
        /// <para>该处理顺序必须按指定顺序执行</para>
        /// ---------------------
        /// 1，如果是事务中，先将数据添加到对应编号的集合中
        /// <para>事务提交后按数据的比较结果排序执行，比较相同时保持添加的先后。</para>
        /// 2，如果不是事务，按操作数据的先后排序，立即执行
        /// <para>保证立即且排序执行</para>
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        /// <param name="datas">参数数组</param>
        public void AddSorted<THandle>(params IDbSortedData[] datas)
            where THandle : IDbSortedHandle, new()
        {
            if (this.Connection.InTransaction)
            {
                string name = typeof(THandle).FullName;
                int index = this.listSorted.MappingIndex(name);
                if (index == -1)
                {
                    this.listSorted.Add(new DbSortedExecuting(name, new THandle()));
                    index = this.listSorted.Count - 1;
                }
                // Sorting is deferred to DbSortedExecuting.Commit, which applies the same ordering
                // as the immediate path below.
                this.listSorted[index].Datas.AddRange(datas);
            }
            else
            {
                // Ordinal records each item's input position and is written onto the caller's
                // objects. Ties in CompareTo then fall back to input order, because List.Sort is
                // not stable. With inputs x, y, z where y and z compare equal and below x, the
                // result is y, z, x.
                int ordinal = 0;
                List<IDbSortedData> listDatas = new List<IDbSortedData>(datas);
                listDatas.ForEach(d => d.Ordinal = ordinal++);
                listDatas.Sort((d1, d2) =>
                {
                    int value = d1.CompareTo(d2);
                    if (value == 0)
                    {
                        value = d1.Ordinal.CompareTo(d2.Ordinal);
                    }
                    return value;
                });
                new THandle().Execute(listDatas.ToArray());
            }
        }
        /// <summary>
        /// 提交顺序型处理
        /// ------------------------------
        /// 提交之后移除
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        public void CommitSorted<THandle>()
            where THandle : IDbSortedHandle, new()
        {
            string name = typeof(THandle).FullName;
            int index = listSorted.MappingIndex(name);
            if (index != -1)
            {
                listSorted[index].Commit();
                listSorted.RemoveAt(index);
            }
        }
        #endregion
        #region 统一数据库版本增加数量
        /// <summary>
        /// Sums pending increments per table name until Commit flushes them in one DbModel call.
        /// </summary>
        private readonly Dictionary<string, long> hashVersions;
        /// <summary>
        /// 增加数据库表版本号。可以在事务中批量提交修改
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="count">增加数量</param>
        public void Increase(string tableName, long count)
        {
            // Increase("T", 2) then Increase("T", 3) inside a transaction becomes a single
            // increment of 5 for "T" at Commit.
            if (this.Connection.InTransaction)
            {
                if (!this.hashVersions.ContainsKey(tableName))
                {
                    this.hashVersions.Add(tableName, count);
                }
                else
                {
                    this.hashVersions[tableName] += count;
                }
            }
            else
            {
                // Outside a transaction the version is raised at once.
                DbModel.IncreaseVersion(tableName, count);
            }
        }
        #endregion
        #region 结束操作
        /// <summary>
        /// Finish handlers are not run by Commit; only CommitFinish runs them.
        /// </summary>
        private readonly NamedCollection<DbFinishExecuting> listFinish;
        /// <summary>
        /// 4：完成ID
        /// -----------------------
        /// 该处理一直最后，执行
        /// </summary>
        /// <typeparam name="THandle">处理器的类型</typeparam>
        /// <param name="datas">参数数组</param>
        public void AddFinish<THandle>(params object[] datas)
            where THandle : IDbFinishHandle, new()
        {
            // Queued per handler type and appended across calls, like the batch queue.
            if (this.Connection.InTransaction)
            {
                string name = typeof(THandle).FullName;
                int index = this.listFinish.MappingIndex(name);
                if (index == -1)
                {
                    this.listFinish.Add(new DbFinishExecuting(name, new THandle()));
                    index = this.listFinish.Count - 1;
                }
                this.listFinish[index].Datas.AddRange(datas);
            }
            else
            {
                // 直接执行
                new THandle().Execute(datas);
            }
        }
        /// <summary>
        /// 提交完成操作
        /// ------------------------------
        /// 提交之后移除
        /// 在线程池中执行
        /// </summary>
        public void CommitFinish()
        {
            // Does nothing when no finish handler is queued.
            if (this.listFinish.Count > 0)
            {
                // Takes an array snapshot and clears the list before queuing, so AddFinish calls
                // made afterwards go into a new round and are not seen by this worker.
                var finishArray = this.listFinish.ToArray();
                this.listFinish.Clear();
                // The work runs on a pool thread after CommitFinish returns, so the caller cannot
                // observe completion or failure.
                ThreadPool.QueueUserWorkItem(tempList =>
                {
                    try
                    {
                        int ordinal = 0;
                        List<DbFinishExecuting> list = new List<DbFinishExecuting>();
                        list.AddRange(tempList as DbFinishExecuting[]);
                        // Orders by ascending handler Priority, with ties kept in registration
                        // order through Ordinal.
                        list.ForEach(d => d.Ordinal = ordinal++);
                        list.Sort((x, y) =>
                        {
                            int value = x.Handle.Priority.CompareTo(y.Handle.Priority);
                            if (value == 0)
                            {
                                value = x.Ordinal.CompareTo(y.Ordinal);
                            }
                            return value;
                        });
                        list.ForEach(d => d.Commit());
                    }
                    catch (Exception ex)
                    {
                        // A handler that throws stops the remaining handlers in this round. The
                        // exception is only logged.
                        AppRoot.FLog_Cust.Warn(R.G(108014001, "数据库完成操作时异常"), ex);
                    }
                }, finishArray);
            }
        }
        #endregion
        /// <summary>
        /// 提交
        /// </summary>
        public void Commit()
        {
            // Fixed order across kinds: sorted, then batch, then once, then versions. Priority
            // orders handlers only within one kind.
            if (this.listSorted.Count > 0)
            {
                int ordinal = 0;
                // Copies then clears the queue before any handler runs, so a handler that throws
                // does not leave entries behind for a repeated Commit.
                var list = new List<DbSortedExecuting>(this.listSorted.ToArray());
                this.listSorted.Clear();
                list.ForEach(d => d.Ordinal = ordinal++);
                list.Sort((x, y) =>
                {
                    // Ascending order, so a lower Priority runs first. Handlers A, B, C with
                    // priorities 2, 1, 2 run as B, A, C.
                    int value = x.Handle.Priority.CompareTo(y.Handle.Priority);
                    if (value == 0)
                    {
                        value = x.Ordinal.CompareTo(y.Ordinal);
                    }
                    return value;
                });
                // An exception from a handler propagates out of Commit. The rest of this list and
                // all later blocks do not run.
                list.ForEach(d => d.Commit());
            }
            if (this.listBatch.Count > 0)
            {
                int ordinal = 0;
                var list = new List<DbBatchExecuting>(this.listBatch.ToArray());
                this.listBatch.Clear();
                list.ForEach(d => d.Ordinal = ordinal++);
                list.Sort((x, y) =>
                {
                    int value = x.Handle.Priority.CompareTo(y.Handle.Priority);
                    if (value == 0)
                    {
                        value = x.Ordinal.CompareTo(y.Ordinal);
                    }
                    return value;
                });
                list.ForEach(d => d.Commit());
            }
            if (this.listOnce.Count > 0)
            {
                int ordinal = 0;
                var list = new List<DbOnceExecuting>(this.listOnce.ToArray());
                this.listOnce.Clear();
                list.ForEach(d => d.Ordinal = ordinal++);
                list.Sort((x, y) =>
                {
                    int value = x.Handle.Priority.CompareTo(y.Handle.Priority);
                    if (value == 0)
                    {
                        value = x.Ordinal.CompareTo(y.Ordinal);
                    }
                    return value;
                });
                list.ForEach(d => d.Commit());
            }
            if (this.hashVersions.Count > 0)
            {
                // Passes every summed increment to DbModel in one call, then clears the sums.
                DbModel.IncreaseVersion(this.hashVersions);
                this.hashVersions.Clear();
            }
        }
    }
}
