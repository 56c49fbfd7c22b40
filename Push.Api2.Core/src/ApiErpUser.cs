/*
 * Describes the external-system user on whose behalf a request is made: company, account,
 * application, user, role and contact details. Part of this is signed. The sender fills the
 * fields, sets Timestamp from CalcTimestamp, stores CalcSign's result in Sign, and calls Write,
 * which packs every field into one encoded X-PushApi-ErpUser header. The receiver rebuilds the
 * object with CreateBy and verifies it with CheckSign, using its own uniqueId and registration
 * values. Without the header, every field is cleared.
 */
using System;
using Push.Utils;
using System.Security.Cryptography;
using System.Text;
using Push.Core;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiErpUser : IApiRequestData
    {
        public string CompanyID { get; set; }

        public string AccountID { get; set; }

        public string ErpAppID { get; set; }

        public string ErpAppName { get; set; }

        /// <summary>
        /// 外部系统当前登录的用户ID
        /// </summary>
        public string ErpUserID { get; set; }

        /// <summary>
        /// 外部系统当前登录的用户名称
        /// </summary>
        public string ErpUserName { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// The signature produced by CalcSign and sent in the header; CheckSign compares against
        /// it.
        /// </summary>
        public string Sign { get; set; }

        public string SrvUsrID { get; set; }

        /// <summary>
        /// 外部系统用户的手机号
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 外部系统用户的IP地址
        /// </summary>
        public string IPAddress { get; set; }

        public string ErpVersion { get; set; }

        public string ErpRoleID { get; set; }

        public string ErpRoleName { get; set; }


        public string CompanyName { get; set; }


        public long CalcTimestamp()
        {
            // Same clock as ApiDigest.CalcTimestamp: whole seconds since the Unix epoch from local
            // time, rounded by Convert.ToInt64.
            return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds);
        }

        public string CalcSign(string uniqueId, string registration)
        {
            // Only uniqueId, registration, CompanyID, AccountID, ErpAppID, ErpAppName, ErpUserID,
            // ErpUserName and Timestamp enter the hash, joined with no separator. CompanyName, the
            // roles, SrvUsrID, ErpVersion, Mobile and IPAddress travel in the header but are not
            // covered by Sign. Null fields contribute nothing, e.g. a null ErpAppName simply drops
            // out of the string.
            return HashHex.MD5(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", uniqueId, registration, this.CompanyID, this.AccountID, this.ErpAppID, this.ErpAppName, this.ErpUserID, this.ErpUserName, this.Timestamp));
        }

        public bool CheckSign(string uniqueId, string registration)
        {
            // Recomputes the signature from the current field values, so changing a signed field
            // after Read makes the check fail.
            return this.CalcSign(uniqueId, registration).IsEqual(this.Sign);
        }

        public string BuildHeaderValue(Encoding encoding)
        {
            // Every key written here must be read back under the same name in Read. Sign is sent
            // alongside the values it signs.
            return ApiUtils.HeaderEncode(new ApiValueCollection { { "CompanyID", this.CompanyID }, { "CompanyName", this.CompanyName }, { "AccountID", this.AccountID }, { "ErpAppID", this.ErpAppID }, { "ErpAppName", this.ErpAppName }, { "ErpUserID", this.ErpUserID }, { "ErpUserName", this.ErpUserName }, { "ErpRoleID", this.ErpRoleID }, { "ErpRoleName", this.ErpRoleName }, { "SrvUsrID", this.SrvUsrID }, { "ErpVersion", this.ErpVersion }, { "Mobile", this.Mobile }, { "IPAddress", this.IPAddress }, { "Timestamp", this.Timestamp.ToString() }, { "Sign", this.Sign } }, encoding);
        }

        #region IApiRequestData Members

        public void Write(IApiWebRequest request)
        {
            string value = this.BuildHeaderValue(request.Encoding);
            request.Headers.Add("X-PushApi-ErpUser", value);
        }

        public void Read(IApiRequest request)
        {
            string value = request.Headers.Get("X-PushApi-ErpUser");
            if (!value.IsEmpty())
            {
                ApiValueCollection collection = ApiUtils.HeaderDecode(value, request.Encoding);
                this.CompanyID = collection.Get("CompanyID");
                this.CompanyName = collection.Get("CompanyName");
                this.AccountID = collection.Get("AccountID");
                this.ErpAppID = collection.Get("ErpAppID");
                this.ErpAppName = collection.Get("ErpAppName");
                this.ErpUserID = collection.Get("ErpUserID");
                this.ErpUserName = collection.Get("ErpUserName");
                this.ErpRoleID = collection.Get("ErpRoleID");
                this.ErpRoleName = collection.Get("ErpRoleName");
                this.SrvUsrID = collection.Get("SrvUsrID");
                this.Mobile = collection.Get("Mobile");
                this.IPAddress = collection.Get("IPAddress");
                this.ErpVersion = collection.Get("ErpVersion");
                // A non-numeric Timestamp value makes Int64.Parse throw, leaving Sign unread.
                this.Timestamp = Int64.Parse(collection.Get("Timestamp"));
                this.Sign = collection.Get("Sign");
            }
            else
            {
                // No header means no user: all fields are reset rather than taken from the query
                // string, unlike ApiAgent.
                this.CompanyID = null;
                this.CompanyName = null;
                this.AccountID = null;
                this.ErpAppID = null;
                this.ErpAppName = null;
                this.ErpUserID = null;
                this.ErpUserName = null;
                this.ErpRoleID = null;
                this.ErpRoleName = null;
                this.Timestamp = 0;
                this.SrvUsrID = null;
                this.Mobile = null;
                this.IPAddress = null;
                this.ErpVersion = null;
                this.Sign = null;
            }
        }
        #endregion

        public static ApiErpUser CreateBy(IApiRequest request)
        {
            ApiErpUser erpUser = new ApiErpUser();
            erpUser.Read(request);
            return erpUser;
        }

        public string Debug()
        {
            // Prints a subset of the fields for logging; the roles, CompanyName and ErpVersion are
            // not shown.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ErpUser: {");
            sb.AppendLine("    CompanyID: " + this.CompanyID);
            sb.AppendLine("    AccountID: " + this.AccountID);
            sb.AppendLine("    ErpAppID: " + this.ErpAppID);
            sb.AppendLine("    ErpAppName: " + this.ErpAppName);
            sb.AppendLine("    ErpUserID: " + this.ErpUserID);
            sb.AppendLine("    ErpUserName: " + this.ErpUserName);
            sb.AppendLine("    SrvUsrID: " + this.SrvUsrID);
            sb.AppendLine("    Mobile: " + this.Mobile);
            sb.AppendLine("    IPAddress: " + this.IPAddress);
            sb.AppendLine(string.Format("    Timestamp: {0}", this.Timestamp));
            sb.AppendLine("    Sign: " + this.Sign);
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
