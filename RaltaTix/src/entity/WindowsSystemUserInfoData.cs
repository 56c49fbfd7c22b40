namespace RaltaTix.entity
{
    /// <summary>
    /// 本机账号信息
    /// </summary>
    public class WindowsSystemUserInfoData
    {
        public string UserName { get; set; }
        public string UserInfoDesc { get; set; }
        public string UserPermissions { get; set; }
        public string PasswordLevel { get; set; }
        public string AccountType { get; set; }
    }
}
