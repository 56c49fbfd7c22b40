namespace Global
{
    /// <summary>
    /// 运单类型：国际件（R02/YT开头）与代理件
    /// </summary>
    public enum TransType
    {
        Intel,
        Agent
    }
}
