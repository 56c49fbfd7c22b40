namespace RaltaTix.entity
{
    /// <summary>
    /// 网络接口信息
    /// </summary>
    public class NetworkInterfaceInfo
    {
        public string Description { get; set; }
        public string MacAddress { get; set; }
        public string IPv4Address { get; set; }
    }
}
