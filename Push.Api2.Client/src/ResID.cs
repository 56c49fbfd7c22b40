namespace Push.Api2.Client
{
    /// <summary>
    /// 客户端错误码与资源ID
    /// </summary>
    public static class ResID
    {
        /// <summary>
        /// Each name repeats its value, so a code seen in a message can be searched for as it
        /// stands.
        /// </summary>
        public const int _1170002 = 1170002;
        public const int _1170005 = 1170005;
        public const int _117002001 = 117002001;
        public const int _117009001 = 117009001;
        public const int _117009002 = 117009002;
        public const int _117009003 = 117009003;
    }
}
