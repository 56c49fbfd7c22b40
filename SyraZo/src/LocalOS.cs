/*
 * Static access point for the program's shared services. Each property calls AppRoot.Get for its
 * interface on every read and keeps nothing, so the result depends on what AppRoot holds at that
 * moment; a caller that needs one instance across several steps should keep the reference itself.
 * Most properties resolve by type alone, but the four database builders share IDbConnectionBuilder
 * and are told apart only by the "OS." keys they pass. The container flag is true only when
 * DOTNET_RUNNING_IN_CONTAINER equals "true" exactly. Crypto reaches its factory through
 * CryptoFactory here.
 */
using Push.Core;
using Push.Data.Server;
using System;
using System.Security.Claims;


namespace SyraZo {
    /// <summary>
    /// Every member is a static expression-bodied property without a backing field, so this class
    /// holds no state of its own.
    /// </summary>
    public class LocalOS {

        /// <summary>
        /// 是否在Docker环境中运行
        /// </summary>
        public static bool InDocker => Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER") == "true";

        /// <summary>
        /// 反射器
        /// </summary>
        public static IReflector Reflector => AppRoot.Get<IReflector>();

        ///<summary>
        ///系统平台服务
        ///</summary>
        public static IPlatform Platform => AppRoot.Get<IPlatform>();

        ///<summary>
        ///图片帮助类
        ///</summary>
        public static IImageHelper ImageHelper => AppRoot.Get<IImageHelper>();

        ///<summary>
        ///硬件
        ///</summary>
        public static IHardware Hardware => AppRoot.Get<IHardware>();

        ///<summary>
        ///Excel帮助类
        ///</summary>
        public static IExcelHelper ExcelHelper => AppRoot.Get<IExcelHelper>();

        ///<summary>
        ///水印管理
        ///</summary>
        public static IWaterMark WaterMark => AppRoot.Get<IWaterMark>();

        /// <summary>
        /// 条码水印
        /// </summary>
        public static IIsoMark IsoMark => AppRoot.Get<IIsoMark>();

        ///<summary>
        ///内存
        ///</summary>
        public static IMemory Memory => AppRoot.Get<IMemory>();

        ///<summary>
        ///查询内存池
        ///</summary>
        public static IQueryMemory QueryMemory => AppRoot.Get<IQueryMemory>();

        /// <summary>
        /// Like the properties around it, this does a fresh AppRoot.Get lookup by type on each
        /// read.
        /// </summary>
        public static ISlidingMemory SlidingMemory => AppRoot.Get<ISlidingMemory>();

        public static IBarcodePainter BarcodePainter => AppRoot.Get<IBarcodePainter>();
        /// <summary>
        /// 密码学
        /// </summary>
        public static ICryptoFactory CryptoFactory => AppRoot.Get<ICryptoFactory>();

        /// <summary>
        /// 银行RSA安全工具
        /// </summary>
        public static INbcbRSAUtil NbcbRSAUtil => AppRoot.Get<INbcbRSAUtil>();

        /// <summary>
        /// 用友NC安全
        /// </summary>
        public static IYonyouNcUtil YonyouNcUtil => AppRoot.Get<IYonyouNcUtil>();

        /// <summary>
        /// 用友PLM安全
        /// </summary>
        public static IYonyouPlmUtil YonyouPlmUtil => AppRoot.Get<IYonyouPlmUtil>();

        /// <summary>
        /// 打印帮助类
        /// </summary>
        public static IPrintHelper PrintHelper => AppRoot.Get<IPrintHelper>();

        /// <summary>
        /// 本地化;仅获得Get方法
        /// </summary>
        public static PGLocalizeOSHelper PGLocalizeOS => AppRoot.Get<PGLocalizeOSHelper>();

        /// <summary>
        /// Redis工厂
        /// </summary>
        public static IRedisFactory RedisFactory => AppRoot.Get<IRedisFactory>();

        /// <summary>
        /// Http2工具
        /// </summary>
        public static IHttp2Helper Http2Helper => AppRoot.Get<IHttp2Helper>();

        /// <summary>
        /// 无头浏览器工具
        /// </summary>
        public static IPuppeteerHelper PuppeteerHelper => AppRoot.Get<IPuppeteerHelper>();

        /// <summary>
        /// 编码帮助类
        /// </summary>
        public static IEncodeHelper EncodeHelper => AppRoot.Get<IEncodeHelper>();

        /// <summary>
        /// 顺丰接口
        /// </summary>
        public static ISfClient SfClient => AppRoot.Get<ISfClient>();

        /// <summary>
        /// 微软翻译
        /// </summary>
        public static IMicrosoftTranslate MicrosoftTranslate => AppRoot.Get<IMicrosoftTranslate>();

        /// <summary>SQLServer数据库</summary>
        public static IDbConnectionBuilder MsSql => AppRoot.Get<IDbConnectionBuilder>("OS.MsSql");

        /// <summary>MySql数据库</summary>
        public static IDbConnectionBuilder MySql => AppRoot.Get<IDbConnectionBuilder>("OS.MySql");

        /// <summary>Oracle数据库</summary>
        public static IDbConnectionBuilder Oracle => AppRoot.Get<IDbConnectionBuilder>("OS.Oracle");

        /// <summary>
        /// Resolved under the key "OS.TDengine". Because the four database properties share one
        /// interface type, the key string alone selects the builder, and a mismatch only shows at
        /// run time.
        /// </summary>
        public static IDbConnectionBuilder TDengine => AppRoot.Get<IDbConnectionBuilder>("OS.TDengine");

        public static ITencentCloud TencentCloud => AppRoot.Get<ITencentCloud>();

        public static ISeetaFace SeetaFace => AppRoot.Get<ISeetaFace>();

        public static IProtobuf Protobuf => AppRoot.Get<IProtobuf>();

        public static IPdfHelper PdfHelper => AppRoot.Get<IPdfHelper>();

        /// <summary>
        /// 压缩序列化工具
        /// </summary>
        public static IPackSerializer Serializer => AppRoot.Get<IPackSerializer>();

    }
}
