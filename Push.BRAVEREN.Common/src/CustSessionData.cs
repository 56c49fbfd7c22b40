using System;
using Push.Core;
using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// CustomerSession数据类
    /// </summary>
    [Serializable]
    public class CustSessionData
    {
        /// <summary>
        /// This field caches the object decoded from ExData. It is not kept in sync when ExData is
        /// assigned directly.
        /// </summary>
        private object exData;
        /// <summary>
        /// SessionID
        /// </summary>
        public string SessionID { get; set; }
        /// <summary>
        /// Redis Session key
        /// </summary>
        public string SessionRedisKey { set; get; }
        /// <summary>
        /// 登录ID
        /// </summary>
        public string LoginID { get; set; }
        /// <summary>
        /// 登录类型
        /// </summary>
        public string LoginType { get; set; }
        /// <summary>
        /// 用户代码
        /// </summary>
        public string UserSign { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary> 语言 </summary>
        public string Language { get; set; }
        /// <summary> CultureInfo </summary>
        public System.Globalization.CultureInfo CultureInfo { get; set; }
        /// <summary>
        /// 用户数据。尽量使用基本类型或容易被JSON序列化的对象
        /// </summary>
        public string ExData { get; set; }
        /// <summary>
        /// 获取用户数据
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>解析后的数据对象</returns>
        public T GetExData<T>()
        {
            // A cached object of type T is returned without touching ExData. If ExData was
            // reassigned through its setter after the cache was filled, the old object is
            // returned.
            if (exData is T t) return t;
            var ser = AppRoot.Get<Data.IStringSerializer>();
            // The decoded object is cached under the requested T. A later call with another type
            // decodes again and replaces the cache.
            exData = ser.Deserialize(ExData, typeof(T));
            return (T)exData;
        }
        /// <summary>
        /// 设置用户数据
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="data">数据对象</param>
        public void SetExData<T>(T data)
        {
            // The serialized string and the cached object are both set, so the next GetExData<T>
            // with the same T skips deserializing.
            var ser = AppRoot.Get<Data.IStringSerializer>();
            ExData = ser.Serialize(data, Data.StringSerializerSettings.Default);
            exData = data;
        }

        /// <summary>
        /// 企业代码
        /// </summary>
        public string CorpID { set; get; }
        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductID { get; set; }
        /// <summary>
        /// AppID
        /// </summary>
        public string AppID { get; set; }
        /// <summary>
        /// 当前版本
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientID { set; get; }
        /// <summary>
        /// 客户端AppID
        /// </summary>
        public string ClientAppID { get; set; }
        /// <summary>
        /// 客户端当前版本
        /// </summary>
        public string ClientVersion { get; set; }
        /// <summary>
        /// 设备代码
        /// </summary>
        public string DeviceID { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 设备标识
        /// </summary>
        public string DeviceToken { set; get; }
        /// <summary>
        /// 操作系统
        /// </summary>
        public string OS { get; set; }
        /// <summary>
        /// 操作系统版本
        /// </summary>
        public string OSVersion { get; set; }
        /// <summary>
        /// 是否唯一登录
        /// </summary>
        public bool LoginOnce { set; get; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginDate { get; set; }
        /// <summary>
        /// 最近在线时间，到现在无操作则自动失效
        /// </summary>
        public DateTime LastActive { get; set; }
        /// <summary>
        /// 最近访问令牌时间，判定是否过期
        /// token是sessionId的md5+PassWord，需要先匹配第一个，再匹配第二个
        /// </summary>
        public DateTime TokenActive { get; set; }
    }
}
