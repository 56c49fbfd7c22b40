using System;
using Push.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Session会话状态类
    /// </summary>
    [Serializable]
    public class SessionRoleState
    {
        /// <summary>
        /// These are read-only copies, so the role set cannot change after the session state is
        /// built.
        /// </summary>
        public SessionRoleState(SessionRoleData data)
        {
            RoleID = data.RoleID;
            RoleName = data.RoleName;
            OrgID = data.OrgID;
            OrgName = data.OrgName;
        }

        /// <summary>
        /// 角色ID
        /// </summary>
        public string RoleID { get; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrgID { get; }

        /// <summary>
        /// 组织名称
        /// </summary>
        public string OrgName { get; }
    }
}
