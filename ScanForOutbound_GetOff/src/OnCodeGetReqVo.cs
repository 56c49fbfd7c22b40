/*
 * Holds the settings for one code-get request as public auto-properties, each marked with the Lock
 * attribute, with no methods, validation or defaults of its own.
 */
namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// Until a caller assigns them, bools read false and strings read null, so consumers of
    /// PacketCode, NextOrgCode, CarSignNum and the other strings should expect null.
    /// </summary>
    public class OnCodeGetReqVo
    {
        /// <summary>
        /// NextWebPointLock and RecvTypeLock are plain flags beside NextWebPoint and RecvType, and
        /// this class enforces no link between their values.
        /// </summary>
        [Lock]
        public bool NextWebPointLock { get; set; }
        [Lock]
        public bool LWHDisable { get; set; }
        [Lock]
        public bool SetOptAreaRequired { get; set; }
        /// <summary>
        /// IsNeedVoiceLayerDisable and IsNeedVoiceLayer are independent booleans, so both can be
        /// true at once.
        /// </summary>
        [Lock]
        public bool IsNeedVoiceLayerDisable { get; set; }
        [Lock]
        public string PacketCode { get; set; }
        /// <summary>
        /// 下一站三字码
        /// </summary>
        [Lock]
        public string NextOrgCode { get; set; }
        /// <summary>
        /// PackageSize and ReqIoType share their names with their types, so within this class those
        /// names refer to the properties.
        /// </summary>
        [Lock]
        public PackageSize PackageSize { get; set; }
        /// <summary>
        /// 车次号
        /// </summary>
        [Lock]
        public string CarSignNum { get; set; }
        [Lock]
        public bool HasOperation { get; set; }
        /// <summary>
        /// 扫描接驳方式
        /// </summary>
        [Lock]
        public string RecvType { get; set; }
        /// <summary>
        /// 下一站网点            
        /// </summary>
        [Lock]
        public string NextWebPointName { get; set; }
        /// <summary>
        /// 下一站网点目的地名称     
        /// </summary>
        [Lock]
        public string NextWebPoint { get; set; }
        [Lock]
        public bool IsNeedVoiceLayer { get; set; }
        /// <summary>
        /// 不用再检查重扫
        /// </summary>
        [Lock]
        public bool NotCheckReScan { get; set; }
        /// <summary>
        /// 自动生成车牌复选框
        /// </summary>
        [Lock]
        public bool AutoCreateCarCodeCheckBox { get; set; }
        /// <summary>
        /// 自动获取下一站
        /// </summary>
        [Lock]
        public bool AutoGetNextOrgCode { get; set; }
        /// <summary>
        /// 扫描模式
        /// </summary>
        [Lock]
        public ReqIoType ReqIoType { get; set; }
        /// <summary>
        /// 是否锁定车牌
        /// </summary>
        [Lock]
        public bool LockedCarSignNum { get; set; }
        /// <summary>
        /// 是否需要称重
        /// </summary>
        [Lock]
        public bool IsNeedWeight { get; set; }
        /// <summary>
        /// 接收类型锁定
        /// </summary>
        [Lock]
        public bool RecvTypeLock { get; set; }
        /// <summary>
        /// CkOverWeightPromot and IsNeedWeight are separate flags, and neither requires the other
        /// to be set.
        /// </summary>
        [Lock]
        public bool CkOverWeightPromot { get; set; }

        /// <summary>
        /// 车次信息
        /// </summary>
        [Lock]
        public string CarNumInfo { get; set; }
    }
}
