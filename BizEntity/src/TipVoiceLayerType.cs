namespace BizEntity
{
    /// <summary>
    /// 语音合成的弹窗提示层定义
    /// </summary>
    public enum TipVoiceLayerType
    {
        /// <summary>
        /// 运单号匹配错误
        /// </summary>
        TipVoiceLayer1 = 1,
        /// <summary>
        /// 超重/泡
        /// </summary>
        TipVoiceLayer2 = 2,
        /// <summary>
        /// 流向校验
        /// </summary>
        TipVoiceLayer3 = 3,
        /// <summary>
        /// 始发校验
        /// </summary>
        TipVoiceLayer4 = 4,
        /// <summary>
        /// 流向不匹配
        /// </summary>
        TipVoiceLayer5 = 5,
        /// <summary>
        /// 问题件
        /// </summary>
        TipVoiceLayer6 = 6,
        /// <summary>
        /// 未匹配的趟次
        /// </summary>
        TipVoiceLayer7 = 7,
        /// <summary>
        /// 皮袋信息不匹配
        /// </summary>
        TipVoiceLayer8 = 8,
        /// <summary>
        /// 里程异常超85%或者超105%
        /// </summary>
        TipVoiceLayer9 = 9,
        /// <summary>
        /// 未封志流水号核对不通过
        /// </summary>
        TipVoiceLayer10 = 10,
    }
}
