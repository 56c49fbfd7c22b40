/*
 * Gives the program one user shape regardless of how the user logged in. GetCurrent asks the
 * registered session services in a fixed order, and returns the first current state converted to a
 * SessionUser. The order is the ordinary session service, then the customer session service, then
 * each subsystem service keyed by a SubID name. When none of them has a current session, the
 * shared SYS user is returned. The Is properties classify a user by comparing LoginType or
 * UserType with fixed strings.
 */
using System;
using Push.Core;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 会话用户类
    /// </summary>
    /// <remarks>
    /// 应用程序通用的用户对象类
    /// </remarks>
    [Serializable]
    public class SessionUser
    {
        /// <summary>SYS用户</summary>
        public static SessionUser SYS = new SessionUser()
        {
            LoginID = _SYS,
            LoginType = _SYS,
            SessionID = _SYS,
            UserSign = _SYS,
            UserName = _SYS,
            IsSuperUser = false,
            UserType = null
        };
        /// <summary>SYS用户的登录帐号等</summary>
        private const string _SYS = "SYS";
        /// <summary>会话ID</summary>
        public string SessionID { get; set; }
        /// <summary>用户登录ID</summary>
        public string LoginID { get; set; }
        /// <summary>登录类型</summary>
        public string LoginType { get; set; }
        /// <summary>用户代码</summary>
        public string UserSign { get; set; }
        /// <summary>用户名称</summary>
        public string UserName { get; set; }
        /// <summary>是否超级用户</summary>
        public bool IsSuperUser { get; set; }
        /// <summary>
        /// 用户类型(进销存专用)
        /// </summary>
        public string UserType { set; get; }
        /// <summary>部门</summary>
        public string DepID { get; set; }
        /// <summary>员工代码</summary>
        public string EmpID { get; set; }
        /// <summary>使用人</summary>
        public string EmpName { get; set; }
        /// <summary>角色ID</summary>
        public string RoleID { get; set; }
        /// <summary>角色名称</summary>
        public string RoleName { get; set; }
        /// <summary>职位ID</summary>
        public string OrgID { get; set; }
        /// <summary>职位</summary>
        public string OrgName { get; set; }
        /// <summary>企业代码</summary>
        public string CorpID { set; get; }
        /// <summary>客户端ID</summary>
        public string ClientID { get; set; }
        /// <summary>客户端AppID</summary>
        public string ClientAppID { get; set; }
        /// <summary>客户端当前版本</summary>
        public string ClientVersion { get; set; }
        /// <summary>设备代码</summary>
        public string DeviceID { get; set; }
        /// <summary>设备名称</summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 客户端MAC地址
        /// </summary>
        public string MacAddress { set; get; }

        /// <summary>获取指示是不是SYS用户的值</summary>
        public bool IsSys { get { return LoginType.IsEqual(_SYS); } }
        /// <summary>获取指示是不是User登录的值</summary>
        public bool IsUser { get { return LoginType.IsEqual("User"); } }
        /// <summary>获取指示是不是Srm登录的值</summary>
        public bool IsSrm { get { return LoginType.IsEqual("Srm"); } }
        /// <summary>获取指示是不是Ssm登录的值</summary>
        public bool IsSsm { get { return LoginType.IsEqual("Ssm"); } }
        /// <summary>获取指示是不是Drp登录的值</summary>
        public bool IsDrp { get { return LoginType.IsEqual("Drp"); } }
        /// <summary>获取指示是不是限制用户的值</summary>
        public bool IsLimit { get { return UserType.IsEqual("L"); } }

        /// <summary>当前用户</summary>
        /// <returns>返回当前用户</returns>
        public static SessionUser GetCurrent()
        {
            // Each service is fetched only if registered, so a host that registers none of them
            // still gets the SYS user.
            if (AppRoot.IsRegister<ISessionService>())
            {
                //普通Session
                var session = AppRoot.Get<ISessionService>();
                var state = session.CurrentOrNull;
                // Order matters: an ordinary session wins over a customer or subsystem session
                // when more than one is current.
                if (state != null) return state.ToUser();
            }
            if (AppRoot.IsRegister<ICustSessionService>())
            {
                //Customer独立系统Session
                var custSession = AppRoot.Get<ICustSessionService>();
                var custState = custSession.CurrentOrNull;
                if (custState != null) return custState.ToUser();
            }
            //扩展子系统
            foreach (var sub in SubID.GetSubs())
            {
                // Subsystems are tried in GetSubs order, MES before Public, each looked up under
                // its own key.
                if(AppRoot.IsRegister<ISubSessionService>(sub))
                {
                    var subSession = AppRoot.Get<ISubSessionService>(sub);
                    var subState = subSession.CurrentOrNull;
                    // Subsystem states are converted to a user by their service rather than by the
                    // state itself.
                    if (subState != null) return subSession.ToUser(subState);
                }
            }
            //网络调用Sys
            return SYS;
        }
    }
}
