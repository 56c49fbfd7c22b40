/*
 * Mutable transfer form of an internal user session, together with the role, job and time-limit
 * records it refers to. The constructor gives Roles and Jobs empty lists, and SessionState's
 * constructor converts these lists into arrays. SetLimit stores limit settings as a serialized
 * string through the registered IStringSerializer, and SessionState.GetLimit decodes that string
 * back. SessionLimitData holds work-day and work-time limit flags and hours. Remarks on the
 * current department, employee, role and organization fields mark them as values to clear on
 * change and reload when needed.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Session数据类
    /// </summary>
    [Serializable]
    public class SessionData
    {
        /// <summary>
        /// Ensures a freshly created instance has empty role and job lists rather than null ones.
        /// </summary>
        public SessionData()
        {
            Roles = new List<SessionRoleData>();
            Jobs = new List<SessionJobData>();
        }

        /// <summary>SessionID</summary>
        public string SessionID { get; set; }
        /// <summary>
        /// Redis Session key
        /// </summary>
        public string SessionRedisKey { set; get; }
        /// <summary>用户代码</summary>
        public string UserSign { get; set; }
        /// <summary>用户姓名</summary>
        public string UserName { get; set; }
        /// <summary>用户岗位(以某标志符如"-"隔开)</summary>
        public string UserPosts { get; set; }
        /// <summary>角色(以某标志符如"-"隔开)</summary>
        public string UserRoles { get; set; }
        /// <summary>拥有的销售公司(以某标志符如"-"隔开)</summary>
        public string OwnCorps { get; set; }
        /// <summary>拥有的组织(以某标志符如"-"隔开)</summary>
        public string OwnSOrgs { get; set; }
        /// <summary>语言</summary>
        public string Language { set; get; }
        /// <summary> CultureInfo </summary>
        public System.Globalization.CultureInfo CultureInfo { get; set; }
        /// <summary>是否超级用户</summary>
        public bool IsSuperUser { set; get; }
        /// <summary>
        /// 用户类型(进销存专用)
        /// </summary>
        public string UserType { get; set; }
        /// <summary>
        /// 动态到期时间分钟
        /// </summary>
        public int DurTime { get; set; }

        /// <summary>拥有的部门ID(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string DepID { set; get; }
        /// <summary>拥有的员工ID(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string EmpID { set; get; }
        /// <summary>拥有的员工(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string EmpName { get; set; }
        /// <summary>当前应用角色ID(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string RoleID { get; set; }
        /// <summary>当前应用角色名称(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string RoleName { get; set; }
        /// <summary>当前职位ID(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string OrgID { get; set; }
        /// <summary>当前职位(当前有效)</summary>
        /// <remarks>发生变更需要清空，需要时再取</remarks>
        public string OrgName { get; set; }
        /// <summary>企业代码</summary>
        public string CorpID { set; get; }
        /// <summary>产品ID</summary>
        public string ProductID { get; set; }
        /// <summary>AppID</summary>
        public string AppID { get; set; }
        /// <summary>当前版本</summary>
        public string AppVersion { get; set; }
        /// <summary>当前组织代码</summary>
        public string SOrgID { get; set; }
        /// <summary>当前组织业务主体ID</summary>
        public string SLegalID { get; set; }
        /// <summary>客户端ID</summary>
        public string ClientID { set; get; }
        /// <summary>客户端AppID</summary>
        public string ClientAppID { get; set; }
        /// <summary>客户端当前版本</summary>
        public string ClientVersion { get; set; }
        /// <summary>设备代码</summary>
        public string DeviceID { get; set; }
        /// <summary>设备名称</summary>
        public string DeviceName { get; set; }
        /// <summary>设备标识</summary>
        public string DeviceToken { set; get; }
        /// <summary>操作系统</summary>
        public string OS { get; set; }
        /// <summary>操作系统版本</summary>
        public string OSVersion { get; set; }
        /// <summary>
        /// 客户端MAC地址
        /// </summary>
        public string MacAddress { set; get; }

        /// <summary>用户限制数据。</summary>
        /// <remarks>
        /// 尽量使用基本类型或容易被JSON序列化的对象。
        /// </remarks>
        public string LimitData { get; set; }
        /// <summary>设置用户限制数据</summary>
        public void SetLimit<T>(T data)
        {
            // The serializer is fetched from AppRoot on each call, so it must be registered before
            // any call. Unlike CustSessionData, only the string is kept and no decoded object is
            // cached.
            var ser = AppRoot.Get<Data.IStringSerializer>();
            // Overwrites any earlier limit string; SessionState.GetLimit decodes it into whatever
            // type the caller asks for.
            LimitData = ser.Serialize(data, Data.StringSerializerSettings.Default);
        }

        /// <summary>是否唯一登录</summary>
        public bool LoginOnce { set; get; }
        /// <summary>登录时间</summary>
        public DateTime LoginDate { get; set; }
        /// <summary>最近在线时间，到现在无操作则自动失效</summary>
        /// <remarks>当前操作时超时是检测标准</remarks>
        public DateTime LastActive { get; set; }
        /// <summary>
        /// 最近访问令牌时间，判定是否过期
        /// token是sessionId的md5+PassWord，需要先匹配第一个，再匹配第二个
        /// </summary>
        public DateTime TokenActive { get; set; }

        /// <summary>
        /// 职位角色集，历史数据用
        /// </summary>
        public List<SessionRoleData> Roles { get; set; }
        /// <summary>企业角色集</summary>
        public List<SessionJobData> Jobs { get; set; }
    }

    /// <summary>
    /// 角色数据
    /// </summary>
    [Serializable]
    public class SessionJobData
    {
        public string JobID { get; set; }

        public string JobName { get; set; }
    }

    /// <summary>
    /// 用户限制时间
    /// </summary>
    public class SessionLimitData
    {
        /// <summary>
        /// 是否限制工作日
        /// </summary>
        public bool LimitWorkDay { set; get; }

        /// <summary>
        /// 是否限制工作时间段
        /// </summary>
        public bool LimitWorkTime { set; get; }

        /// <summary>
        /// 开始工作时间
        /// </summary>
        public int WorkStart_1 { set; get; }
        /// <summary>
        /// End of the first work period, paired with WorkStart_1.
        /// </summary>
        public int WorkEnd_1 { set; get; }
        /// <summary>
        /// 开始工作时间
        /// </summary>
        public int WorkStart_2 { set; get; }
        /// <summary>
        /// End of the second work period, paired with WorkStart_2, so a day can hold two separate
        /// periods.
        /// </summary>
        public int WorkEnd_2 { set; get; }

        /// <summary>
        /// 工作日
        /// </summary>
        public bool WorkDays_1 { set; get; }
        /// <summary>
        /// Continues the WorkDays_1 sequence; there are seven day flags in all.
        /// </summary>
        public bool WorkDays_2 { set; get; }
        public bool WorkDays_3 { set; get; }
        public bool WorkDays_4 { set; get; }
        public bool WorkDays_5 { set; get; }
        public bool WorkDays_6 { set; get; }
        public bool WorkDays_7 { set; get; }
    }

    /// <summary>
    /// 角色数据
    /// </summary>
    [Serializable]
    public class SessionRoleData
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public string RoleID { set; get; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { set; get; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrgID { set; get; }

        /// <summary>
        /// 组织名称
        /// </summary>
        public string OrgName { set; get; }
    }
}
