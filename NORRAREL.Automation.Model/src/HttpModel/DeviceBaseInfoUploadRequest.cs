using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 设备基础信息上传请求
    /// </summary>
    public class DeviceBaseInfoUploadRequest
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string compName { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string compMac { get; set; }

        /// <summary>
        /// 设备 IP地址
        /// </summary>
        public string compIp { get; set; }

        /// <summary>
        /// 设备类型 { 2:DWS }
        /// </summary>
        public string devType { get; set; }

        /// <summary>
        /// 设备供应商标识
        /// </summary>
        public string supplier { get; set; }

        /// <summary>
        /// 分拣机速度  //分拣线速度是0.9（实际0.195），格口机 1.17（0.666）
        /// </summary>
        public string dwsSpeed { get; set; }

        /// <summary>
        /// 输送机速度 0.31
        /// </summary>
        public string beltSpeed { get; set; }

        /// <summary>
        /// 称重异常信息 0:重量修复 1:无校秤重量噪点>0.2kg 2:无校秤重量噪点<0.1kg 3:无校秤重量噪点>0.1kg&&<=0.2kg 4；无校秤重量噪点>0.2kg&&<0.8kg
        /// </summary>
        public string weightUnusualInfo { get; set; }

        /// <summary>
        /// WCS服务端 IP
        /// </summary>
        public string wcsIP { get; set; }

        /// <summary>
        /// WCS 服务端端口
        /// </summary>
        public string wcsPort { get; set; }

        /// <summary>
        /// 当前处理时间戳
        /// </summary>
        public long curTime { get; set; }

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
        /// 计量供应商标识
        /// </summary>
        public string baseServerSupplier { get; set; }


        /// <summary>
        /// 进出港标志
        /// </summary>
        public string inOutFlag { get; set; }

        /// <summary>
        /// 相机列表
        /// </summary>
        public List<CamInfo> camList { get; set; }

    }


    /// <summary>
    /// 相机信息
    /// </summary>
    public class CamInfo
    {
        /// <summary>
        /// 相机 MAC
        /// </summary>
        public string camMac { get; set; }

        /// <summary>
        /// 相机型号
        /// </summary>
        public string camMode { get; set; }

        /// <summary>
        /// 相机名称
        /// </summary>
        public string camName { get; set; }

        /// <summary>
        /// 相机编号
        /// </summary>
        public string camNo { get; set; }

        /// <summary>
        /// 相机曝光
        /// </summary>
        public string camExposure { get; set; }

        /// <summary>
        /// 相机增益
        /// </summary>
        public string camGain { get; set; }

        /// <summary>
        /// 相机帧率
        /// </summary>
        public string camFrame { get; set; }

        /// <summary>
        /// 相机伽马
        /// </summary>
        public string camGamma { get; set; }

        /// <summary>
        /// 异常描述
        /// </summary>
        public string unusualDescribe { get; set; }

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
}
