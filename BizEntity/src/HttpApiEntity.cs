using System.Collections.Generic;

namespace BizEntity
{
    /// <summary>
    /// All fields are strings exactly as received; latticeNo "0" means every chute, and 101-200
    /// apply only in 300-chute mode.
    /// </summary>
    public class ExceptionLatticeNoData
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 网格口异常的格口号
        /// 0–100：150口模式下异常的格口号
        /// 101-200：300口模式下，异常的格口号(101对应网格口第1位，101-110为1个前挡板，对应格口号101-110，以此类推)
        /// 格口号 0表示 设置所有格口 全部异常
        /// </summary>
        public string latticeNo { get; set; }
        /// <summary>
        /// 异常原因，0：有格口无单  1：有单无格口  2：格口号错误(也用于按目的地下单时，目的地在系统中已不存在)  3：网点没有绑定格口 4.无格口，停止分拣
        /// </summary>
        public string noInfoNo { get; set; }
        /// <summary>
        /// 系统判断的格口启用状态，0-未启用；1-启用可分拣；任务完成订单播报满提示(用于防止该格口还有未称重的件数)
        /// </summary>
        public string validState { get; set; }
        /// <summary>
        /// 上传间隔时长，上传间隔时长（xx）分钟(留空则使用缺省值)
        /// </summary>
        public string uploadTimeSpan { get; set; }
        /// <summary>
        /// 工厂参数,透传给c++代码最小不能小于3mm厚平板的数量判断
        /// 数字"1"，为按最小格口号顺序分配格口
        /// </summary>
        public string anjjNgLattice { get; set; }
    }

    /// <summary>
    /// Empty placeholder type with no members.
    /// </summary>
    public class HKTcpSocketEntity
    {

    }

    public class HttpApiEntity
    {

    }
    /// <summary>
    /// 通用返回体
    /// </summary>
    public class Return_Common
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string code;
        /// <summary>
        /// 消息
        /// </summary>
        public string msg;
        /// <summary>
        /// 返回码
        /// </summary>
        public string respcode;
        /// <summary>
        /// 返回信息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// 数据段
        /// </summary>
        public Return_Common_Data data;
        /// <summary>
        /// 原始数据
        /// </summary>
        public string Json { get; set; }

        /// <summary>
        /// Prints an empty data segment when data is null, so an error reply that has no data
        /// segment can still be logged this way.
        /// </summary>
        public override string ToString()
        {
            return string.Format("respcode:{0},respMessage:{1},data:{2}",
                respcode, respMessage, data);
        }
    }

    /// <summary>
    /// 数据段
    /// </summary>
    public class Return_Common_Data
    {
        /// <summary>
        /// 服务器时间
        /// </summary>
        public string serverTime;

        /// <summary>
        /// 反馈码
        /// </summary>
        public string feedback;

        /// <summary>
        /// 订单数据
        /// </summary>
        public Return_Common_OpRecord_Data opRecord;

        /// <summary>
        /// Prints an empty order record when opRecord is null.
        /// </summary>
        public override string ToString()
        {
            return string.Format("serverTime:{0},opRecord:{1}",
                 serverTime, opRecord);
        }
    }
    /// <summary>
    /// 订单数据
    /// </summary>
    public class Return_Common_OpRecord_Data
    {
        /// <summary>
        /// 上报层区口的时候展示
        /// </summary>
        public string soundsFloor;

        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;

        /// <summary>
        /// 下一跳机构代码
        /// </summary>
        public string nextOrgCode;

        /// <summary>
        /// 采集机编码
        /// </summary>
        public string PDA_NO;

        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo;

        /// <summary>
        /// 运单类型
        /// </summary>
        public string waybillType;

        /// <summary>
        /// Only the sound floor and the waybill number are printed; the other fields are left out
        /// of logs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("soundsFloor:{0},waybillNo:{1}",
                 soundsFloor, waybillNo);
        }
    }

    /// <summary>
    /// 图片上传信息
    /// </summary>
    public class ImageUploadInfo
    {
        /// <summary>
        /// 上传文件路径
        /// </summary>
        public string UploadFilePath { get; set; }
        /// <summary>
        /// 上传文件名称
        /// </summary>
        public string UploadFileName { get; set; }
        /// <summary>
        /// 图片上传参数
        /// </summary>
        public ImageUploadParam UploadParam { get; set; }
    }

    /// <summary>
    /// 图片上传请求实体
    /// </summary>
    public class ImageUploadParam
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string expressNumber { get; set; }
        /// <summary>
        /// 区分文件命
        /// </summary>
        public string nameNumber { get; set; }
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode { get; set; }
        /// <summary>
        /// 设备编码
        /// </summary>
        public string snNumber { get; set; }
        /// <summary>
        /// 图片上传标志
        /// #c3服务上传0(包含快件)
        /// #c3服务上传1（异常）
        /// </summary>
        public string imgSource { get; set; }
        /// <summary>
        /// 扩展字段：工厂输入（包合编号）
        /// </summary>
        public string extend { get; set; }
    }

    /// <summary>
    /// 设备监控实体
    /// </summary>
    public class MonitorInfo
    {
        /// <summary>
        /// 重量信息
        /// </summary>
        public string dwsInfo { get; set; }
        /// <summary>
        /// 当前重量状态 0-轻包 1-良好 2-超限
        /// </summary>
        public string weightStatus { get; set; }
        /// <summary>
        /// 当前设备类型
        /// DWS20-手动输入单号（目测称量） DWS21-自动分配单号（DWS称量） DWS22-自动识别单号（DWS称量,条码枪输出）
        /// DWS30-手动输入单号（目测量方） DWS31-自动分配单号（DWS量方） DWS32-自动识别单号（DWS量方,条码枪输出）
        /// </summary>
        public string deviceType { get; set; }
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extend3 { get; set; }
        /// <summary>
        /// 相机信息
        /// </summary>
        public List<CameInfo> camList { get; set; }
    }
    /// <summary>
    /// 相机信息
    /// </summary>
    public class CameInfo {
        /// <summary>
        /// 相机编号
        /// </summary>
        public string camMac { get; set; }
        /// <summary>
        /// 相机序列号
        /// </summary>
        public string camNo { get; set; }
        /// <summary>
        /// 当前相机状态 1-正常 0-异常 -2被该进程占用无需上报（巨灵神自带的显示运单号小工具与不翻包同步工具显示相同）
        /// </summary>
        public string camStatus { get; set; }
        /// <summary>
        /// 相机模式 1-相机正常 2-条码枪正常 3-都正常 4-相机异常 5-条码枪异常 6-都异常 7-相机未上
        /// </summary>
        public string camMode { get; set; }
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extend3 { get; set; }
    }

	/// <summary>
	/// Empty placeholder type with no members.
	/// </summary>
	public class Outbound_GetOffEntity
	{
		
	}

    /// <summary>
    /// 定时器返回实体
    /// </summary>
    public class Regular_Return_Data
    {
        /// <summary>
        /// 响应码  成功：0   失败：1  无数据  12
        /// </summary>
        public string respCode;
        /// <summary>
        /// 响应信息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// 响应主体数据 由于有些字段的值是中括号，解析问题所以修改为字符串解析
        /// </summary>
        public string data;
    }

    /// <summary>
    /// 定时器返回实体请求体
    /// </summary>
    public class Regular_Return_Info
    {
        /// <summary>
        /// 响应数据体
        /// </summary>
        public List<Regular_Return_Body> Body;
    }

    /// <summary>
    /// 定时器返回实体请求体
    /// </summary>
    public class Regular_Return_Body
    {
        /// <summary>
        /// 前缀
        /// </summary>
        public string prefix;
        /// <summary>
        /// 后缀
        /// </summary>
        public string postfix;
        /// <summary>
        /// 扫描长度
        /// </summary>
        public int scanLength;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 是否启用
        /// </summary>
        public string used;
        /// <summary>
        /// 字符类型/
        /// </summary>
        public string charType;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string matCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string code;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string name;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string codeAndName;
        /// <summary>
        /// 物料英文名称
        /// </summary>
        public string englishName;
        /// <summary>
        /// 备注或者描述
        /// </summary>
        public string description;
        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNo;
        /// <summary>
        /// 状态
        /// </summary>
        public string status;
        /// <summary>
        /// 状态名称
        /// </summary>
        public string statusName;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyTime;
        /// <summary>
        /// 创建人                        
        /// </summary>
        public string createUserCode;
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUserCode;
        /// <summary>
        /// 创建部门
        /// </summary>
        public string createOrgCode;
        /// <summary>
        /// 修改部门
        /// </summary>
        public string modifyOrgCode;
        /// <summary>
        /// 物料 id
        /// </summary>
        public string id;
    }

    /// <summary>
    /// 热点排名返回值  用于与web端堆板比较排名
    /// </summary>
    public class Return_Rank_Websocket
    {
        /// <summary>
        /// Push message envelope: the device mac, a type tag that selects how data is read, and the
        /// rank payload.
        /// </summary>
        public string mac
        {
            get;
            set;
        }
        public string type
        {
            get;
            set;
        }
        public RankInfo data
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 排名数据
    /// </summary>
    public class RankInfo
    {
        /// <summary>
        /// 小时效平均排名
        /// </summary>
        public int avgEfficiencyRank
        {
            get;
            set;
        }
        /// <summary>
        /// 最近一小时效
        /// </summary>
        public int lastHourAvgEfficiency
        {
            get;
            set;
        }
        /// <summary>
        /// 昨日全网最高效
        /// </summary>
        public int wholeTopEfficiency
        {
            get;
            set;
        }
        /// <summary>
        /// 个人名称
        /// </summary>
        public string clientName
        {
            get;
            set;
        }
        /// <summary>
        /// 总件数
        /// </summary>
        public int sumTotal
        {
            get;
            set;
        }
        /// <summary>
        /// 总排名
        /// </summary>
        public int rank
        {
            get;
            set;
        }
        
        
    }

    /// <summary>
    /// 体积重量返回值  用于称量后回显体积重量
    /// </summary>
    public class Return_Volumn_Websocket
    {
        /// <summary>
        /// Same envelope shape as the rank message, but data carries the volume result.
        /// </summary>
        public string mac
        {
            get;
            set;
        }
        public string type
        {
            get;
            set;
        }
        public WebSocketVolumnInfo data
        {
            get;
            set;
        }
    }
    /// <summary>
    /// websocket体积及展示内容返回数据结构
    /// </summary>
    public class WebSocketVolumnInfo
    {
        //运单号
        public string wayBillNo
        {
            get;
            set;
        }
        //操作码
        public string opCode
        {
            get;
            set;
        }
        //重量
        public double weight
        {
            get;
            set;
        }
        //长度
        public double length
        {
            get;
            set;
        }
        //宽度
        public double width
        {
            get;
            set;
        }
        //体积重量
        public double volumnWeight
        {
            get;
            set;
        }
        //高度
        public double height
        {
            get;
            set;
        }
    }


       /// <summary>
    /// 层区口返回数值热点数据
    /// </summary>
    public class Return_VoiceLayer_Websocket
    {
        /// <summary>
        /// Same envelope shape again, with a voice-layer payload.
        /// </summary>
        public string mac
        {
            get;
            set;
        }
        public string type
        {
            get;
            set;
        }
        public VoiceLayerInfo data
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Holds the waybill number and the chute-layer text to announce for it.
    /// </summary>
    public class VoiceLayerInfo
    {
        //运单号
        public string wayBillNo
        {
            get;
            set;
        }
        //层区口文字
        public string soundFloor
        {
            get;
            set;
        }
    }
}
