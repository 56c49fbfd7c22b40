namespace RaltaTix.DataCollector {
    /// <summary>
    /// NetUserEnum 的账号类型过滤
    /// </summary>
    public enum NetUserFilter {
        FILTER_TEMP_DUPLICATE_ACCOUNT = 0x0001,
        FILTER_NORMAL_ACCOUNT = 0x0002,
        FILTER_INTERDOMAIN_TRUST_ACCOUNT = 0x0008,
        FILTER_WORKSTATION_TRUST_ACCOUNT = 0x0010,
        FILTER_SERVER_TRUST_ACCOUNT = 0x0020
    }
}
