namespace BizEntity
{
    /// <summary>
    /// 上车扫描: the get-on request, laid out as ScanForGetOff_Input.
    /// </summary>
    public struct ScanForGetOn_Input
    {
        /// <summary>
        /// A struct, as are all the types here: assigning body or a nested record copies it, so
        /// fill nested fields before assigning, or write the changed copy back.
        /// </summary>
        public string devMac;
        public string devType;
        public Body_GetOn_input body;
    }

    /// <summary>
    /// Fields left unset are null for strings and 0 for numbers.
    /// </summary>
    public struct Body_GetOn_input
    {
        public string mac;
        public int aviType;
        public int trace;
        public int isFirstTransfer;
        public string mty;
        /// <summary>
        /// Copied into the body by value on assignment.
        /// </summary>
        public ServerClass_GetOn opRecord;
    }

    /// <summary>
    /// 上车操作记录
    /// </summary>
    public struct ServerClass_GetOn
    {
        public string auxOpCode;
        public string auxRouteCode;
        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo;
        public string createOrgCode;
        public string createTerminal;
        public long createTime;
        public string createUserCode;
        public string createUserName;
        public string desOrgCode;
        public string deviceType;
        public int expType;
        public string expressContentCode;
        public string feeAmt;
        public int feeFlag;
        public string frequencyNo;
        public string inOutFlag;
        public string inputWeight;
        public string ioType;
        public string waybillNo;
        public string modifyOrgCode;
        public string modifyTerminal;
        public long modifyTime;
        public string modifyUserCode;
        public string modifyUserName;
        public string nextOrgCode;
        public int opCode;
        public string orgCode;
        public long uploadTime;
        public string transportTypeCode;
        public int transferStatus;
        public string remark;
        public string sourceOrgCode;
        public string weighWeight;
        public string pkgWidth;
        public string pkgLength;
        public string pkgHeight;
        public string volumeWeight;
        public int pkgQty;
        public string lineNo;
        public string previousOrgCode;
        public string routeCode;
        /// <summary>
        /// Copied in by value like the other nested records.
        /// </summary>
        public CustomData_GetOn customData;
    }

    public struct CustomData_GetOn
    {
        public string inOutDiff;
        public string lineFrequencyNo;
        public int otFlag;
        public string refId;
        public string returnPart;
        public string vehiclePlateNo;
        public string extend1;
        public string extend2;
        public string optArea;
    }
}
