namespace HttpTransport
{
    /// <summary>
    /// 登录返回的操作人员信息（网点、工号、姓名）
    /// </summary>
    public struct LoginData_Return
    {
        /// <summary>
        /// As a struct, a default instance leaves every string field null.
        /// </summary>
        public string orgCode;
        public string orgName;
        public string userCode;
        public string userName;
        public string employeeName;
        public string UserID;
    }
}
