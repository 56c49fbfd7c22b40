using common;
using System.Collections.Generic;

namespace ScanForOutbound_GetOff.Vo
{
    /// <summary>
    /// 一票流程实体信息
    /// </summary>
    public class OneProcessStatus
    {
        /// <summary>
        /// 拉配载开始时间
        /// </summary>
        public long pullBatStartTime = 0;

        /// <summary>
        /// 是否允许
        /// </summary>
        public bool startPos = false;

        /// <summary>
        /// 停止时间
        /// </summary>
        public long stopTime = 0;

        /// <summary>
        /// 异常
        /// </summary>
        public int exception = 0;

        /// <summary>
        /// 应中途结束
        /// </summary>
        public int expException = 0;

        /// <summary>
        /// 是否结束
        /// </summary>
        public bool isEnd = false;

        /// <summary>
        /// 是否开始
        /// </summary>
        public bool isStart = false;

        /// <summary>
        /// 空闲中
        /// </summary>
        public bool isIdle = false;
    }

    /// <summary>
    /// Scan batch with its weight and count. Items starts as an empty list, so it is never null
    /// unless set to null.
    /// </summary>
    public class InsertDataToListFun
    {
        public List<QueueGetOffEntity> Items { get; set; } = new List<QueueGetOffEntity>();
        /// <summary>
        /// Typed as object, so it can hold any value type that the producer supplies.
        /// </summary>
        public object weight { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// Weight and count for a closed run. Quantity defaults to 0 and weight to null.
    /// </summary>
    public class SummaryCloseAction
    {
        /// <summary>
        /// 重量
        /// </summary>
        public object weight { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Quantity { get; set; }
    }
}
