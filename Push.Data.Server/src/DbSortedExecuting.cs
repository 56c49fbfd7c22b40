/*
 * Holds one sorted handler and the data queued for it during a transaction. Commit orders the data
 * by its own CompareTo, breaking ties by queue position, passes it to the handler in one call and
 * empties the queue. DbBuffer keeps one instance per handler type and orders instances by handler
 * priority through Ordinal.
 */
namespace Push.Data.Server
{
    using Push.Core;
    using Push.Utils;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 顺序操作
    /// </summary>
    internal class DbSortedExecuting : INamedItem
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="handle">处理器</param>
        public DbSortedExecuting(string name, IDbSortedHandle handle)
        {
            this.Name = name;
            this.Handle = handle;
            this.Datas = new List<IDbSortedData>();
        }
        /// <summary>
        /// 处理名称
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// 顺序位置
        /// </summary>
        public int Ordinal { get; set; }
        /// <summary>
        /// 处理器
        /// </summary>
        public IDbSortedHandle Handle { get; }
        /// <summary>
        /// 执行数据
        /// </summary>
        public List<IDbSortedData> Datas { get; }
        /// <summary>
        /// 提交
        /// </summary>
        public void Commit()
        {
            // An empty queue makes no handler call.
            if (this.Datas.IsNotEmpty())
            {
                int ordinal = 0;
                // Stamps the queue position on each item so equal items keep their order, because
                // List.Sort is not stable.
                this.Datas.ForEach(d => d.Ordinal = ordinal++);
                this.Datas.Sort((d1, d2) =>
                {
                    int value = d1.CompareTo(d2);
                    if (value == 0)
                    {
                        value = d1.Ordinal.CompareTo(d2.Ordinal);
                    }
                    return value;
                });
                // The handler receives the whole ordered queue as one array.
                this.Handle.Execute(this.Datas.ToArray());
                // Cleared only after Execute returns, so if the handler throws, the queued data
                // stays in this list.
                this.Datas.Clear();
            }
        }
        /// <summary>
        /// 转换成字符串
        /// </summary>
        /// <returns>结果</returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(102007001, "排序处理器【{0}】"), this.Name);
        }
    }
}
