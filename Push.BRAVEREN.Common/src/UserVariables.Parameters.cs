/*
 * Exposes the fifteen user values as SQL parameters: Parameters lists their names with the @
 * prefix, and BuildParameters makes matching ValueParameter objects, named without the prefix and
 * typed as strings.
 */
using Push.Data;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    partial class UserVariables
    {
        /// <summary>
        /// A new array is built on every read, so a caller changing it affects no one else; its
        /// order matches BuildParameters.
        /// </summary>
        public static string[] Parameters => new string[] { "@Sys_SessionID", "@Sys_UserSign", "@Sys_UserName", "@Sys_IsSuperUser", "@Sys_UserType", "@Sys_DepID", "@Sys_DepName", "@Sys_EmpID", "@Sys_EmpName", "@Sys_RoleID", "@Sys_RoleName", "@Sys_OrgID", "@Sys_OrgName", "@Sys_CrdID", "@Sys_CrdName" };

        public IParameter[] BuildParameters()
        {
            // IsSuperUser is the one non-string value, so it is sent as Y when true and N when
            // false; the other values pass through as they are, null included.
            return new IParameter[]{
                new ValueParameter("Sys_SessionID", VType.String){ Value =SessionID},
                new ValueParameter("Sys_UserSign", VType.String){ Value =UserSign},
                new ValueParameter("Sys_UserName", VType.String){ Value =UserName},
                new ValueParameter("Sys_IsSuperUser", VType.String){ Value =IsSuperUser?"Y":"N"},
                new ValueParameter("Sys_UserType", VType.String){ Value =UserType},
                new ValueParameter("Sys_DepID", VType.String){ Value =DepID},
                new ValueParameter("Sys_DepName", VType.String){ Value =DepName},
                new ValueParameter("Sys_EmpID", VType.String){ Value =EmpID},
                new ValueParameter("Sys_EmpName", VType.String){ Value =EmpName},
                new ValueParameter("Sys_RoleID", VType.String){ Value =RoleID},
                new ValueParameter("Sys_RoleName", VType.String){ Value =RoleName},
                new ValueParameter("Sys_OrgID", VType.String){ Value =OrgID},
                new ValueParameter("Sys_OrgName", VType.String){ Value =OrgName},
                new ValueParameter("Sys_CrdID", VType.String){ Value =CrdID},
                new ValueParameter("Sys_CrdName", VType.String){ Value =CrdName},
            };
        }
    }
}
