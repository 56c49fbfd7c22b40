using NORRAREL.Automation.AcceptData;

namespace Camera
{
    /// <summary>
    /// 读码相机读到的一个包裹：条码及读到它的相机，界面收到后以 JSON 交给页面。
    /// </summary>
    public class Data
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string CodeInfo { get; set; }

        /// <summary>
        /// 本次读码的编号
        /// </summary>
        public string CodeId { get; set; }

        /// <summary>
        /// 读到条码的相机标识（CameraState.CameraKey）
        /// </summary>
        public string CameraKey { get; set; }

        /// <summary>
        /// 条码过滤标记
        /// </summary>
        public int FilterFlag { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weigh { get; set; }

        /// <summary>
        /// 取数时间
        /// </summary>
        public string getTime { get; set; }

        /// <summary>
        /// 条码校验结果
        /// </summary>
        public CheckResult CheckResult { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 扫描数据
        /// </summary>
        public string ReceiveDataItem { get; set; }
    }
}
