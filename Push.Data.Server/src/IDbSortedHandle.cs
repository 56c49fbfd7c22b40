using System;

namespace Push.Data.Server
{
    public interface IDbSortedData : IComparable
    {
        int Ordinal { get; set; }
    }

    /// <summary>
    /// 自定义排序接口
    /// </summary>
    public interface IDbSortedHandle
    {
        /// <summary>
        /// 返回排序的优先级。0被有限处理，依次排序。0值为默认值
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// 接收到自定义排序的结果进行排序处理
        /// </summary>
        void Execute(IDbSortedData[] datas);
    }
}
