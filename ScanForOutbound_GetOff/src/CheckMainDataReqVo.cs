namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 检查主单数据请求对象
    /// </summary>
    [TransLogAttribute]
    public class CheckMainDataReqVo
    {

        #region 对象属性
        /// <summary>
        /// 单号
        /// </summary>
        public string CarSignNum { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string RecvType { get; set; }

        /// <summary>
        /// 是否有操作
        /// </summary>
        public bool HasOperation { get; set; }

        /// <summary>
        /// 操作区域
        /// </summary>
        public string OperationArea { get; set; }
        #endregion

    }
}
