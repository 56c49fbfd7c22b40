/*
 * Holds process-wide service endpoints: host strings in "ip:port" form, a fixed map from
 * ServiceInterfaceEnum to relative URL paths, and the logged-in user. The static constructor fills
 * the path map and the monitor host on first touch. The sorter gateway host is set only when
 * InitServerIP is called. That host and DwsSortQueryIp are stored in MyHttpTransport fields, not
 * in this class. GetUserToken reads whatever InitCurrentUserInfo last stored, and that user stays
 * in place until the next call replaces it.
 */
using common;
using System.Collections.Generic;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model;

namespace HttpTransport
{
    public class ServiceConfigHelper
    {
        /// <summary>
        /// 分拣机业务网关（现场）——ip，格式为【ip:端口号】
        /// </summary>
        public static string ServerIP
        {
            // This property has no backing field of its own; its value is
            // MyHttpTransport.strServerIpAndPort. Any code that assigns that field changes what
            // this property returns.
            get { return MyHttpTransport.strServerIpAndPort; }
            // The setter is private, so within this class only InitServerIP writes through it.
            private set { MyHttpTransport.strServerIpAndPort = value; }
        }

        /// <summary>
        /// 末端机器业务网关（机房）——ip，格式为【ip:端口号】
        /// </summary>
        public static string DwsSortQueryIp
        {
            // Reads MyHttpTransport.strDwsSortQueryIpAndPort directly. Nothing in this class
            // assigns it, so its value depends on whichever code sets that field.
            get { return MyHttpTransport.strDwsSortQueryIpAndPort; }
            private set { MyHttpTransport.strDwsSortQueryIpAndPort = value; }
        }

        /// <summary>
        /// 监控（机房）网关——ip，格式为【ip:端口号】
        /// </summary>
        public static string ServerMonitorIP { get; private set; }
        /// <summary>
        /// 接口名 - 接口相对路径 map
        /// </summary>
        public static Dictionary<ServiceInterfaceEnum, string> ServiceInterfacePathList { get; private set; }
        /// <summary>
        /// 当前操作人员登录信息
        /// </summary>
        public static LoginResponse CurrentUserInfo { get; private set; }

        /// <summary>
        /// Runs once, before the first access to any static member. It reads configuration during
        /// type initialization. If ToolsSystemConfig throws here, the type fails with a
        /// TypeInitializationException and stays unusable for the rest of the process.
        /// </summary>
        static ServiceConfigHelper()
        {
            // The map is built first, then the monitor host. Neither step depends on the other,
            // and ServerIP is left for InitServerIP to set.
            InitServiceInterfacePath();
            InitServerMonitorIP();
        }
        /// <summary>
        /// 初始化配置接口
        /// </summary>
        private static void InitServiceInterfacePath()
        {
            // The map is built with collection-initializer Add calls, so a repeated enum key would
            // throw during type initialization. Paths start with "/" and carry no host, and the
            // map does not record which service a path belongs to, so each caller pairs the path
            // with a host. Several keys share a path: CloudImport, ThreeCloudImport, Query01Code
            // and LatticeDropUpload all use the same cloud process path. exceptionDetailAdd and
            // monitorQueryConfig both use /mty/process. HttpPost's log filter matches the
            // scan-rule path only when a "?" follows it.
            ServiceInterfacePathList = new Dictionary<ServiceInterfaceEnum, string>
            {
                { ServiceInterfaceEnum.Debus, "/Norrarel_BusiGateway/client/debus" },//出车扫描
                { ServiceInterfaceEnum.Aboard, "/Norrarel_BusiGateway/client/aboard" },//装车扫描
                { ServiceInterfaceEnum.Login, "/Norrarel_BusiGateway/client/login" },//登录
                { ServiceInterfaceEnum.DWS_SORTQUERY, "/dws/transferDwsInfo" }, //末端分拣二维码
                { ServiceInterfaceEnum.TransBarCodeRule, "/Norrarel_BusiGateway/client/query/queryScanRules"},//同步-条码规则
                { ServiceInterfaceEnum.DwsSorting, "/dws/transferImageInfo" }, //虚拟滚筒-图片信息-末端写入
                { ServiceInterfaceEnum.Package, "/Norrarel_BusiGateway/client/package" },//包扫
                { ServiceInterfaceEnum.Collect, "/Norrarel_BusiGateway/client/collect" },//集发
                { ServiceInterfaceEnum.Generic, "/Norrarel_BusiGateway/client/generic" },//公共方法
                { ServiceInterfaceEnum.Unblock, "/Norrarel_BusiGateway/client/unblock" },//解封
                { ServiceInterfaceEnum.QueryInputNo, "/Norrarel_BusiGateway/client/query/inputNo"},//是否有权限修改单号
                { ServiceInterfaceEnum.Lineup, "/Norrarel_BusiGateway/client/query/lineFrequencys"}, //查询线路班次
                { ServiceInterfaceEnum.ExpContent, "/Norrarel_BusiGateway/client/query/expContent"}, //接口16.2.查询异常类型集合
                { ServiceInterfaceEnum.QueryIOTypes, "/Norrarel_BusiGateway/client/query/ioTypes"},//出仓换轨模式
                { ServiceInterfaceEnum.Timetypes, "/Norrarel_BusiGateway/client/query/timeTypes"},//上班时间类型
                { ServiceInterfaceEnum.NextOrg, "/Norrarel_BusiGateway/client/query/nextorg" },//获取下一站部门编码
                { ServiceInterfaceEnum.Record, "/Norrarel_BusiGateway/client/query/record" },
                { ServiceInterfaceEnum.OpType, "/Norrarel_BusiGateway/client/automation/mode" }, //标识当前自动化控制界面是分拣作业场景还是卸车作业场景。机械手接口
                { ServiceInterfaceEnum.MerchantInfo, "/Norrarel_BusiGateway/client/query/customerInfo" }, //电商用户信息
                { ServiceInterfaceEnum.EmployeeInfo,"/Norrarel_BusiGateway/client/query/employeeInfo" }, //揽件员信息
                { ServiceInterfaceEnum.TakingInfo, "/Norrarel_BusiGateway/client/query/TakingInfo" }, //揽件统计
                { ServiceInterfaceEnum.QueryOpFrequency,"/Norrarel_BusiGateway/client/query/opFrequency" },
                { ServiceInterfaceEnum.CheckWanted,"/Norrarel_BusiGateway/client/automation/checkWanted" }, //查询是否是通缉件
                { ServiceInterfaceEnum.ExceptionReport,"/Norrarel_BusiGateway/client/osdUpload" }, //异常滚动日志
                { ServiceInterfaceEnum.QueryCQInfoByShockStrip,"/Norrarel_BusiGateway/client/query/getCQInfoByCode" }, //获取产品类型
                { ServiceInterfaceEnum.Weight,"/Norrarel_BusiGateway/client/loadometer/weight" }, //获取托盘车重量汇总
                { ServiceInterfaceEnum.UploadWeight,"/Norrarel_BusiGateway/client/loadometer/uploadWeight" }, //上传核载重量
                { ServiceInterfaceEnum.QueryCarInfo,"/Norrarel_BusiGateway/client/query/getCarInfoByCode" }, //获取车信息
                { ServiceInterfaceEnum.UploadTareWeight,"/Norrarel_BusiGateway/client/loadometer/uploadTareWeight" },
                { ServiceInterfaceEnum.WeightList,"/Norrarel_BusiGateway/client/loadometer/weightHistory" },
                { ServiceInterfaceEnum.QueryMonitor,"/Norrarel_Monitor/automation/unusualExpress" }, //异常明细查询（监控）
                { ServiceInterfaceEnum.OperationTotal, "/Norrarel_Monitor/Adapter/operationTotals" },//分拣业绩统计(监控)
                { ServiceInterfaceEnum.NewOperationTotal, "/Norrarel_Monitor/Adapter/newOperationTotal" },//新分拣业绩统计(监控)
                { ServiceInterfaceEnum.XmlVersion, "/Norrarel_BusiGateway/api/xmlVersion" },//查询xml版本号
                { ServiceInterfaceEnum.QueryCqLineInfo, "/Norrarel_BusiGateway/client/query/getLineInfoByCQ"},  //查询产品类型线路信息
                { ServiceInterfaceEnum.WeightConfig, "/Norrarel_BusiGateway/client/query/getWeightConfig"}, //查询重量开关
                { ServiceInterfaceEnum.UploadAbnormalOpRecord, "/Norrarel_BusiGateway/client/uploadAbnormalOpRecord"}, //上传异常操作记录信息
                { ServiceInterfaceEnum.DeviceBaseInfo, "/Norrarel_MonitorGateway/device/deviceBaseInfo"}, //设备信息
                { ServiceInterfaceEnum.FaChe, "/Norrarel_BusiGateway/client/query/faCheGetNextOrgCodeByCQ"}, //通过产品获取网点编码
                { ServiceInterfaceEnum.QueryScanInfo, "/Norrarel_BusiGateway/client/query/table"}, //获取小派件员信息表
                { ServiceInterfaceEnum.QueryBaseDataList, "/Norrarel_BusiGateway/client/query/baseDataList"},//查询字典表
                { ServiceInterfaceEnum.MaterialCompress, "/Norrarel_BusiGateway/client/query/materialCompress"}, //材料压缩
                { ServiceInterfaceEnum.ModeNew, "/Norrarel_BusiGateway/client/automation/modeNew"},//操作模式(新)
                { ServiceInterfaceEnum.QueryOrgInfo, "/Norrarel_BusiGateway/client/query/getOrgInfo"},//查询部门信息
                { ServiceInterfaceEnum.TakingTruckUpload, "/Norrarel_BusiGateway/client/takingTruckUpload"}, //上传进出仓信息
                { ServiceInterfaceEnum.QueryCqNo, "/Norrarel_BusiGateway/client/query/queryCqNo"}, //产品类型转换
                { ServiceInterfaceEnum.SaveBagOrg, "/Norrarel_BusiGateway/client/query/saveBagOrg"}, //手动生成集包
                { ServiceInterfaceEnum.QueryControl, "/Norrarel_BusiGateway/client/query/querySwitch"}, //查询开关
                { ServiceInterfaceEnum.QueryControl_Monitor, "/Norrarel_MonitorGateway/client/query/querySwitch"}, //查询开关
                { ServiceInterfaceEnum.exceptionDetailAdd, "/mty/process"}, //直接发送请求，异常明细表（分拣异常上报）
                { ServiceInterfaceEnum.ExceptionDetail, "/Norrarel_MonitorGateway/exceptionDetail/add"},
                { ServiceInterfaceEnum.QueryBagInfo, "/Norrarel_BusiGateway/newPrint/queryBagInfo"}, //绑定/扫描解绑 集包单验证
                { ServiceInterfaceEnum.UploadIngistStatus, "/Norrarel_BusiGateway/newPrint/bagPrintUpload"}, //集包机标签上传接口
                { ServiceInterfaceEnum.QueryNewPrintResidualMessage, "/Norrarel_BusiGateway/print/getNewPrintList"}, //获取剩余集包数据
                { ServiceInterfaceEnum.QueryWeight,"/Norrarel_BusiGateway/client/query/getWeight" }, //查询重量
                { ServiceInterfaceEnum.QueryContainerLabel, "/Norrarel_BusiGateway/client/query/getContainerLabel" }, //查询上传的容器图
                { ServiceInterfaceEnum.ImageUpload, "/Norrarel_BusiGateway/client/camera/autoDeviceUpload"}, //传输数据文件
                { ServiceInterfaceEnum.ThreeImageUpload, "/Norrarel_BusiGateway/client/camera/threeDeviceUpload"},
                { ServiceInterfaceEnum.CloudImport, "/Norrarel_BusiGateway/cloud/process/1"}, //云导入
                { ServiceInterfaceEnum.ThreeCloudImport, "/Norrarel_BusiGateway/cloud/process/1"}, //三段码云导入
                { ServiceInterfaceEnum.QueryScanStatus, "/Norrarel_BusiGateway/client/camera/queryScanDeviceStatus"}, //查询摄像头开关
                { ServiceInterfaceEnum.NewCheckWanted_Iot, "/Norrarel_BusiGateway/client/automation/newCheckWanted"}, //查询是否是通缉件
                { ServiceInterfaceEnum.CheckVersion,"/Norrarel_BusiGateway/client/version/checkVersion"}, //检查版本更新
                { ServiceInterfaceEnum.CheckVersion_Monitor,"/Norrarel_MonitorGateway/version/checkVersion"}, //检查版本更新
                { ServiceInterfaceEnum.CheckMaterial,"/Norrarel_BusiGateway/client/automation/checkMaterial"}, //检查材料登记
                { ServiceInterfaceEnum.NewestCheckWanted_Iot,"/Norrarel_BusiGateway/client/automation/newestCheckWanted"}, //查询是否是通编且是否拆包(通编新)
                { ServiceInterfaceEnum.OsdLoginUpload,"/Norrarel_MonitorServer/software/osdLoginUpload"}, //上传日志
                { ServiceInterfaceEnum.TruckUnloading,"/Norrarel_BusiGateway/cv/truckUnloading"},
                { ServiceInterfaceEnum.TruckLoading,"/Norrarel_BusiGateway/cv/truckLoading"},
                { ServiceInterfaceEnum.QueryCarContainerStatus, "/Norrarel_BusiGateway/client/query/queryCarContainerStatus"},
                { ServiceInterfaceEnum.Ping,"/Norrarel_BusiGateway/client/test/ping"}, //测试连通性
                { ServiceInterfaceEnum.UplodaRuleValidate, "/Norrarel_BusiGateway/client/automation/validate"}, //上传规则判定
                { ServiceInterfaceEnum.Query01Code, "/Norrarel_BusiGateway/cloud/process/1"}, //查询云系统导入
                { ServiceInterfaceEnum.QueryLockWeight, "/Norrarel_BusiGateway/client/query/queryLockWeight"}, //查询锁重
                { ServiceInterfaceEnum.QueryComm, "/Norrarel_BusiGateway/client/query/query"}, //公共接口
                { ServiceInterfaceEnum.stowCabinetProcess, "/wcs/process"},
                { ServiceInterfaceEnum.stowCabinetTestPing, "/wcs/test/ping"},
                { ServiceInterfaceEnum.queryValidCqExpiredInfo,"/Norrarel_BusiGateway/client/query/validCqExpiredInfo"}, //查询产品时效
                { ServiceInterfaceEnum.QueryShuttleBoarding, "/Norrarel_BusiGateway/cv/shuttleBoarding"}, //接驳报文上传
                { ServiceInterfaceEnum.getAutoCreatedCarCode, "/Norrarel_BusiGateway/client/query/getAutoCreatedCarCode"}, //自动生成车签号
                { ServiceInterfaceEnum.autoCameraApply, "/Norrarel_BusiGateway/client/camera/autoCameraApply"}, //相机申请
                { ServiceInterfaceEnum.thirdDeviceApply, "/Norrarel_BusiGateway/client/camera/thirdDeviceApply"}, //第三方相机申请
                { ServiceInterfaceEnum.tranWhs, "/Norrarel_BusiGateway/client/tranWhs"}, //短驳
                { ServiceInterfaceEnum.monitorQueryConfig, "/mty/process"}, //监控配置（mty报文）
                { ServiceInterfaceEnum.LatticeDropUpload, "/Norrarel_BusiGateway/cloud/process/1"}, //落格上传（mty报文）

            };
        }

        /// <summary>
        /// 初始化分拣机业务网关（现场）IP
        /// </summary>
        public static void InitServerIP()
        {
            // ServerState 1 selects the primary IP and port; any other value selects the backup
            // pair. For example, primary IP A with port 8080 gives "A:8080". The static
            // constructor does not call this method, so until it runs, ServerIP holds whatever
            // MyHttpTransport already had. Each call reads GetConfig() again and writes the result
            // into MyHttpTransport's field.
            if (ToolsSystemConfig.GetConfig().ServerConfig.ServerState == 1)
                ServerIP = ToolsSystemConfig.GetConfig().ServerConfig.ServerIP + ":" + ToolsSystemConfig.GetConfig().ServerConfig.ServerPort;
            else
                ServerIP = ToolsSystemConfig.GetConfig().ServerConfig.ServerBackIP + ":" + ToolsSystemConfig.GetConfig().ServerConfig.ServerBackPort;
        }
        /// <summary>
        /// 初始化监控（机房）网关IP
        /// </summary>
        public static void InitServerMonitorIP()
        {
            // Unlike InitServerIP, there is no primary/backup switch here; only MonitorConfig's IP
            // and port are joined with a colon. The method runs during type initialization and is
            // public, so it can be called again to rebuild ServerMonitorIP. AutoUpdateService
            // builds its own URL from the same MonitorConfig values rather than from this
            // property.
            ServerMonitorIP = ToolsSystemConfig.GetConfig().MonitorConfig.MonitorIP + ":" + ToolsSystemConfig.GetConfig().MonitorConfig.MonitorPort;
        }
        /// <summary>
        /// 登录成功后 调用该接口记录操作人员当前登录人信息 台车号等信息
        /// </summary>
        /// <param name="user"></param>
        public static void InitCurrentUserInfo(LoginResponse user)
        {
            // Stores the reference as given, with no copy and no check. Passing null clears the
            // login, after which GetUserToken returns an empty string.
            CurrentUserInfo = user;
        }
        /// <summary>
        /// 获取当前登录的Token
        /// </summary>
        /// <returns></returns>
        public static string GetUserToken()
        {
            // Returns an empty string only when no user is stored; a stored user whose token is
            // null yields null.
            return (null == CurrentUserInfo) ? string.Empty : CurrentUserInfo.token;
        }
    }
}
