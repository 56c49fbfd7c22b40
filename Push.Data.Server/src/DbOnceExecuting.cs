namespace Push.Data.Server
{
    using Push.Core;
    using Push.Utils;

    /// <summary>
    /// 一次操作
    /// </summary>
    internal class DbOnceExecuting : INamedItem
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="handle">处理器</param>
        public DbOnceExecuting(string name, IDbOnceHandle handle)
        {
            this.Name = name;
            this.Handle = handle;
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
        public IDbOnceHandle Handle { get; }
        /// <summary>
        /// 执行数据
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// 提交
        /// </summary>
        public void Commit()
        {
            if (this.Data != null)
            {
                this.Handle.Execute(this.Data);
                this.Data = null;
            }
        }
        /// <summary>
        /// 转换成字符串
        /// </summary>
        /// <returns>结果</returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(102006001, "一次处理器【{0}】"), this.Name);
        }
    }
}
