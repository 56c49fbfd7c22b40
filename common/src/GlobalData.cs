namespace common
{
    /// <summary>
    /// Who is signed in at this station and its address, set at login.
    /// </summary>
    public static class GlobalData
    {
        public static string LocalMac;
        public static string LocalIPv4;
        public static string orgCode;
        public static string orgName;
        public static string userCode;
        public static string userName;
        /// <summary>The link to the three-segment-code gateway, when one is open.</summary>
        public static common.Tcp.TcpChannel ThreeCodeChenel;
    }
}
