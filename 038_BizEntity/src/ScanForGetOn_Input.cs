namespace BizEntity
{
    /// <summary>
    /// 上车扫描: the get-on request, laid out as ScanForGetOff_Input (only the members its users read so far).
    /// </summary>
    public struct ScanForGetOn_Input
    {
        public string devMac;
        public string devType;
        public Body_GetOn_input body;
    }

    public struct Body_GetOn_input
    {
        public ServerClass_GetOn opRecord;
    }

    /// <summary>
    /// 上车操作记录
    /// </summary>
    public struct ServerClass_GetOn
    {
        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo;
        public string waybillNo;
        public int opCode;
    }
}
