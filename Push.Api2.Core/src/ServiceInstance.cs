using Push.Core;

namespace Push.Api2.Core
{
    /// <summary>
    /// 服务实例
    /// </summary>
    public class ServiceInstance
    {
        /// <summary>
        /// 服务实例ID
        /// </summary>
        public string InstanceId { get; set; }
        
        /// <summary>
        /// 服务名
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// 协议类型：http、https
        /// </summary>
        public string Schema { get; set; }

        /// <summary>
        /// 主机：域名
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// 端口：默认80
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 权重系数
        /// </summary>
        public double Weight { get; set; }

        /// <summary>
        /// 生成URL
        /// </summary>
        /// <returns></returns>
        public string BuildUrl()
        {
            if (Schema.IsEqual("https") && Port == 443)
            {
                return $"{Schema}://{Host}";
            }

            if (Schema.IsEqual("http") && Port == 80)
            {
                return $"{Schema}://{Host}";
            }

            return $"{Schema}://{Host}:{Port}";
        }
    }
}
