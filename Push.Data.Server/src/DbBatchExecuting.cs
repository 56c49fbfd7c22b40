namespace Push.Data.Server
{
    using Push.Core;
    using Push.Utils;
    using System.Collections.Generic;

    /// <summary>
    /// 批量操作
    /// </summary>
    internal class DbBatchExecuting : INamedItem
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="handle">处理器</param>
        public DbBatchExecuting(string name, IDbBatchHandle handle)
        {
            this.Name = name;
            this.Handle = handle;
            this.Datas = new List<object>();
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
        public IDbBatchHandle Handle { get; }
        /// <summary>
        /// 执行数据
        /// </summary>
        public List<object> Datas { get; }
        /// <summary>
        /// 提交
        /// </summary>
        public void Commit()
        {
            if (this.Datas.IsNotEmpty())
            {
                this.Handle.Execute(this.Datas.ToArray());
                this.Datas.Clear();
            }
        }
        /// <summary>
        /// 转换成字符串
        /// </summary>
        /// <returns>结果</returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(102005001, "批量处理器【{0}】"), this.Name);
        }
    }
}
