/*
 * Holds an internal user session in memory, built by copying every field of a SessionData and
 * turning its Roles and Jobs lists into arrays of state objects. Most fields are fixed after
 * construction. Only the Redis key, user type, token time and SaveActive are freely settable,
 * while client, sales organization and LastActive change through SetClient, SetSOrg and Activate.
 * Limit settings stay a string until GetLimit decodes and caches them. IsTimeout prefers the
 * per-session DurTime in minutes over the caller's seconds, and ToUser flattens the state into a
 * SessionUser whose login type is User.
 */
using System;
using Push.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Session会话状态类
    /// </summary>
    [Serializable]
    public class SessionState : ISessionDurTime
    {
        /// <summary>
        /// Holds the object decoded by GetLimit. LimitData cannot change after construction, so
        /// this cache never needs clearing.
        /// </summary>
        private object limitData;

        public SessionState(SessionData data)
        {
            SessionID = data.SessionID;
            SessionRedisKey = data.SessionRedisKey;
            UserSign = data.UserSign;
            UserName = data.UserName;
            UserPosts = data.UserPosts;
            UserRoles = data.UserRoles;
            OwnCorps = data.OwnCorps;
            OwnSOrgs = data.OwnSOrgs;

            Language = data.Language;
            CultureInfo = data.CultureInfo;
            IsSuperUser = data.IsSuperUser;
            UserType = data.UserType;
            DurTime = data.DurTime;

            DepID = data.DepID;
            EmpID = data.EmpID;
            EmpName = data.EmpName;
            RoleID = data.RoleID;
            RoleName = data.RoleName;
            OrgID = data.OrgID;
            OrgName = data.OrgName;

            CorpID = data.CorpID;
            ProductID = data.ProductID;
            AppID = data.AppID;
            AppVersion = data.AppVersion;
            SOrgID = data.SOrgID;
            SLegalID = data.SLegalID;

            ClientID = data.ClientID;
            ClientAppID = data.ClientAppID;
            ClientVersion = data.ClientVersion;
            DeviceID = data.DeviceID;
            DeviceName = data.DeviceName;
            DeviceToken = data.DeviceToken;

            OS = data.OS;
            OSVersion = data.OSVersion;
            MacAddress = data.MacAddress;
            LimitData = data.LimitData;
            LoginOnce = data.LoginOnce;
            LoginDate = data.LoginDate;
            LastActive = data.LastActive;
            // SaveActive begins equal to the loaded LastActive and Activate changes only
            // LastActive, so a difference between them shows activity since this state was built.
            SaveActive = data.LastActive;
            TokenActive = data.TokenActive;

            // Each role and job record is copied into a new state object, so later edits to the
            // SessionData lists or records do not show here.
            Roles = data.Roles.Exec(role => new SessionRoleState(role));
            Jobs = data.Jobs.Exec(job => new SessionJobState(job));
        }

        /// <summary>SessionID</summary>
        public string SessionID { get; }

        /// <summary>
        /// Redis Session key
        /// </summary>
        public string SessionRedisKey { set; get; }

        /// <summary>用户代码</summary>
        public string UserSign { get; }
        /// <summary>用户姓名</summary>
        public string UserName { get; }
        /// <summary>用户岗位(以某标志符如"-"隔开)</summary>
        public string UserPosts { get; }
        /// <summary>角色(以某标志符如"-"隔开)</summary>
        public string UserRoles { get; }
        /// <summary>拥有的销售公司(以某标志符如"-"隔开)</summary>
        public string OwnCorps { get; }
        /// <summary>拥有的组织(以某标志符如"-"隔开)</summary>
        public string OwnSOrgs { get; }
        /// <summary>语言</summary>
        public string Language { get; }
        /// <summary> CultureInfo </summary>
        public System.Globalization.CultureInfo CultureInfo { get; }
        /// <summary>是否超级用户</summary>
        public bool IsSuperUser { get; }
        /// <summary>
        /// 用户类型(进销存专用)
        /// </summary>
        public string UserType { set; get; }
        /// <summary>
        /// 动态到期时间分钟
        /// </summary>
        public int DurTime { get; }

        /// <summary>拥有的部门ID(当前有效)</summary>
        public string DepID { get; }
        /// <summary>拥有的员工ID(当前有效)</summary>
        public string EmpID { get; }
        /// <summary>拥有的员工(当前有效)</summary>
        public string EmpName { get; }
        /// <summary>当前应用角色ID(当前有效)</summary>
        public string RoleID { get; }
        /// <summary>当前应用角色名称(当前有效)</summary>
        public string RoleName { get; }
        /// <summary>当前职位ID(当前有效)</summary>
        public string OrgID { get; }
        /// <summary>当前职位(当前有效)</summary>
        public string OrgName { get; }

        /// <summary>企业代码</summary>
        public string CorpID { get; }
        /// <summary>产品ID</summary>
        public string ProductID { get; }
        /// <summary>AppID</summary>
        public string AppID { get; }
        /// <summary>当前版本</summary>
        public string AppVersion { get; }
        /// <summary>当前组织代码</summary>
        public string SOrgID { get; private set; }
        /// <summary>当前组织业务主体ID</summary>
        public string SLegalID { get; private set; }
        /// <summary>客户端ID</summary>
        public string ClientID { get; private set; }
        /// <summary>客户端AppID</summary>
        public string ClientAppID { get; }
        /// <summary>客户端当前版本</summary>
        public string ClientVersion { get; }
        /// <summary>设备代码</summary>
        public string DeviceID { get; }
        /// <summary>设备名称</summary>
        public string DeviceName { get; }
        /// <summary>设备标识</summary>
        public string DeviceToken { get; }
        /// <summary>操作系统</summary>
        public string OS { get; }
        /// <summary>操作系统版本</summary>
        public string OSVersion { get; }
        /// <summary>
        /// 客户端MAC地址
        /// </summary>
        public string MacAddress { get; }

        /// <summary>用户数据。尽量使用基本类型或容易被JSON序列化的对象</summary>
        public string LimitData { get; }
        /// <summary>用户数据</summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>解析后的数据对象</returns>
        public T GetLimit<T>()
        {
            // A null cache, or a cache of another type, is a miss. Asking for a different T
            // decodes again and replaces the cache.
            if (limitData is T t) return t;
            // The serializer is consulted, and must then be registered, only when limit text is
            // present.
            if (LimitData.IsNotEmpty())
            {
                var ser = AppRoot.Get<Data.IStringSerializer>();
                limitData = ser.Deserialize(LimitData, typeof(T));
                return (T)limitData;
            }

            // With no limit text the result is default(T), for example null for SessionLimitData,
            // and the cache stays empty, so the next call checks again.
            return default(T);
        }
        /// <summary>
        /// 是否唯一登录
        /// </summary>
        public bool LoginOnce { get; }
        /// <summary>登录时间</summary>
        public DateTime LoginDate { get; }
        /// <summary>最近在线时间，到现在无操作则自动失效</summary>
        public DateTime LastActive { get; private set; }
        /// <summary>
        /// 保存到Redis前的在线时间
        /// </summary>
        public DateTime SaveActive { set; get; }
        /// <summary>
        /// 最近访问令牌时间，判定是否过期
        /// token是sessionId的md5+PassWord，需要先匹配第一个，再匹配第二个
        /// </summary>
        public DateTime TokenActive { get; set; }

        /// <summary>
        /// 职位角色集
        /// </summary>
        public SessionRoleState[] Roles { get; }
        /// <summary>企业角色集</summary>
        public SessionJobState[] Jobs { get; }

        /// <summary>指定客户端访问</summary>
        /// <param name="clientId"></param>
        public void SetClient(string clientId)
        {
            // Replaces the client ID after construction; ToUser reads the current value, so users
            // built afterwards carry the new ID.
            ClientID = clientId;
        }

        /// <summary>指定销售公司</summary>
        /// <param name="sOrgId">销售公司ID</param>
        public void SetSOrg(string sOrgId, string sLegalId)
        {
            // Both IDs are set in one call, so the organization and its business entity change
            // together.
            SOrgID = sOrgId;
            SLegalID = sLegalId;
        }

        /// <summary>活动时</summary>
        /// <param name="activeDate">时间</param>
        public void Activate(DateTime activeDate)
        {
            // Only LastActive moves; SaveActive keeps its earlier value until set directly.
            LastActive = activeDate;
        }
        /// <summary>是否超时</summary>
        /// <param name="timeOutSeconds">超时时间（单位：秒）</param>
        /// <returns>结果</returns>
        public bool IsTimeout(int timeOutSeconds)
        {
            //如果有动态到期时间，按动态到期时间（分钟）判定，否则按超时时间（秒）判定
            if (DurTime > 0)
            {
                // A positive DurTime in minutes fully overrides the argument. For example, with
                // DurTime 30 and LastActive 10:00, the session expires after 10:30 whatever
                // timeOutSeconds is.
                return LastActive.AddMinutes(DurTime) < DateTime.Now;
            }
            // Used when DurTime is zero or negative. For example, 1200 seconds from 10:00 expires
            // after 10:20 local time.
            return LastActive.AddSeconds(timeOutSeconds) < DateTime.Now;
        }

        public SessionUser ToUser()
        {
            // LoginID takes UserSign and LoginType is fixed to User, the value IsUser tests for.
            // Role and organization are the current single values, not the Roles and Jobs arrays.
            return new SessionUser()
            {
                SessionID = SessionID,
                LoginID = UserSign,
                LoginType = "User",
                UserSign = UserSign,
                UserName = UserName,
                IsSuperUser = IsSuperUser,
                UserType = UserType,
                DepID = DepID,
                EmpID = EmpID,
                EmpName = EmpName,
                RoleID = RoleID,
                RoleName = RoleName,
                OrgID = OrgID,
                OrgName = OrgName,
                CorpID = CorpID,
                ClientID = ClientID,
                ClientAppID = ClientAppID,
                ClientVersion = ClientVersion,
                DeviceID = DeviceID,
                DeviceName = DeviceName,
                MacAddress = MacAddress
            };
        }
    }
}
