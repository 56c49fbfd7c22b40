using Sense.RFID;
using System;

namespace DalreNo
{
    /// <summary>读设备：客户端</summary>
    public interface IRfidClient
    {
        #region [ 方法 ]
        /// <summary>连接</summary>
        bool Connect(string ip);
        /// <summary>关闭连接</summary>
        void Close();
        #endregion

        #region [ 事件 ]
        /// <summary>每读到一个标签（RFID）执行</summary>
        event Action<string> TagsReport;
        #endregion

        #region [ 字段 ]
        /// <summary>品牌</summary>
        string Brand { get; }
        /// <summary>品牌标题</summary>
        string Title { get; }

        /// <summary>检查连接状态</summary>
        bool IsOpen();
        #endregion

    }

}
