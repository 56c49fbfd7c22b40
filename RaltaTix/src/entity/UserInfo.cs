namespace RaltaTix.entity
{
    /// <summary>
    /// 本机用户（NetUserGetInfo 级别1）
    /// </summary>
    public class UserInfo
    {
        public string sName { get; set; }
        public string sComment { get; set; }
        public string sFlags { get; set; }
        public string PasswordAge { get; set; }
        public string sPriv { get; set; }
    }
}
