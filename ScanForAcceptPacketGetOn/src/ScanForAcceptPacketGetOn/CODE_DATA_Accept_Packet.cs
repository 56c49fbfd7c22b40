namespace ScanForAcceptPacketGetOn
{
    /// <summary>
    /// 出站下件队列中的一个条码
    /// </summary>
    public class CODE_DATA_Accept_Packet
    {
        public string strCode { get; set; }
        /// <summary>
        /// The state is kept as free text; this class puts no limit on its values.
        /// </summary>
        public string strState { get; set; }
    }
}
