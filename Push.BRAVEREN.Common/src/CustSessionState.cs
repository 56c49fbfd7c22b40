/*
 * Holds a customer-system session in memory, built by copying every field of a CustSessionData,
 * with most identity fields fixed after construction. User data is kept twice: as a serialized
 * string and as a cached decoded object. GetExData decodes the string once through the registered
 * IStringSerializer and reuses the cached object while it matches the requested type, and
 * SetExData replaces the string and drops the cache. Activate moves LastActive forward, while
 * SaveActive keeps the value loaded at construction until it is set directly. ToUser flattens the
 * state into a SessionUser for code that only needs identity.
 */
using System;
using Push.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// CustomerSession会话状态类
    /// </summary>
    [Serializable]
    public class CustSessionState
    {
        public CustSessionState(CustSessionData data)
        {
            SessionID = data.SessionID;
            SessionRedisKey = data.SessionRedisKey;
            LoginID = data.LoginID;
            LoginType = data.LoginType;
            UserSign = data.UserSign;
            UserName = data.UserName;

            Language = data.Language;
            CultureInfo = data.CultureInfo;
            ExData = data.ExData;

            CorpID = data.CorpID;
            ProductID = data.ProductID;
            AppID = data.AppID;
            AppVersion = data.AppVersion;

            ClientID = data.ClientID;
            ClientAppID = data.ClientAppID;
            ClientVersion = data.ClientVersion;
            DeviceID = data.DeviceID;
            DeviceName = data.DeviceName;
            DeviceToken = data.DeviceToken;

            OS = data.OS;
            OSVersion = data.OSVersion;
            LoginOnce = data.LoginOnce;
            LoginDate = data.LoginDate;
            LastActive = data.LastActive;
            // SaveActive starts equal to the loaded LastActive and Activate changes only
            // LastActive, so after any activity the two values differ.
            SaveActive = data.LastActive;
            TokenActive = data.TokenActive;
        }

        /// <summary>
        /// Cache for the object last decoded by GetExData, null until the first read; SetExData
        /// resets it so the next read decodes the new string.
        /// </summary>
        private object exData;
        /// <summary>SessionID</summary>
        public string SessionID { get; }
        /// <summary>
        /// Redis Session key
        /// </summary>
        public string SessionRedisKey { set; get; }
        /// <summary>登录ID</summary>
        public string LoginID { get; }
        /// <summary>
        /// 登录类型
        /// </summary>
        public string LoginType { get; }
        /// <summary>用户代码</summary>
        public string UserSign { get; }
        /// <summary>用户姓名</summary>
        public string UserName { get; }
        /// <summary>语言</summary>
        public string Language { get; }
        /// <summary> CultureInfo </summary>
        public System.Globalization.CultureInfo CultureInfo { get; }
        /// <summary>用户数据。尽量使用基本类型或容易被JSON序列化的对象</summary>
        public string ExData { get; private set; }
        /// <summary>用户数据</summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>解析后的数据对象</returns>
        public T GetExData<T>()
        {
            // A hit needs the cached object to be of type T, and the is-pattern fails on null.
            // Asking for a different type decodes again and overwrites the cache, so alternating
            // types parses each time.
            if (exData is T t) return t;
            var ser = AppRoot.Get<Data.IStringSerializer>();
            // The serializer is looked up on every miss, so it must be registered with AppRoot
            // before the first read. A null result leaves nothing reusable, because the next
            // call's type test fails on null and parses again.
            exData = ser.Deserialize(ExData, typeof(T));
            return (T)exData;
        }
        /// <summary>设置数据</summary>
        /// <param name="exData">额外的信息</param>
        public void SetExData(string exData)
        {
            ExData = exData;
            // Without clearing the cache, GetExData would keep returning the object decoded from
            // the previous string.
            this.exData = null;
        }

        /// <summary>企业代码</summary>
        public string CorpID { get; }
        /// <summary>产品ID</summary>
        public string ProductID { get; }
        /// <summary>AppID</summary>
        public string AppID { get; }
        /// <summary>当前版本</summary>
        public string AppVersion { get; }
        /// <summary>客户端ID</summary>
        public string ClientID { get; }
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
        /// <summary>是否唯一登录</summary>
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

        /// <summary>活动时</summary>
        /// <param name="activeDate">时间</param>
        public void Activate(DateTime activeDate)
        {
            LastActive = activeDate;
        }
        /// <summary>是否超时</summary>
        /// <param name="timeOutSeconds">超时时间（单位：秒）</param>
        /// <returns>结果</returns>
        public bool IsTimeout(int timeOutSeconds)
        {
            // Timed out only when LastActive plus the limit is strictly earlier than local now.
            // For example, LastActive 10:00:00 with 1800 seconds expires after 10:30:00. With
            // zero, any moment after LastActive counts as a timeout.
            return LastActive.AddSeconds(timeOutSeconds) < DateTime.Now;
        }

        public SessionUser ToUser()
        {
            // In a customer session the result always has IsSuperUser false and UserType null, and
            // department, employee, role and organization stay unset.
            return new SessionUser()
            {
                SessionID = SessionID,
                LoginID = LoginID,
                LoginType = LoginType,
                UserSign = UserSign,
                UserName = UserName,
                IsSuperUser = false,
                UserType = null,
                CorpID = CorpID,
                ClientID = ClientID,
                ClientAppID = ClientAppID,
                ClientVersion = ClientVersion,
                DeviceID = DeviceID,
                DeviceName = DeviceName
            };
        }
    }
}
