using MyWebSocket;
using ScanForGetOn.CacheData;
using ScanForGetOn.UploadData;
using NORRAREL.Automation.BusiinessLog;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.ProjectBusiness.Business;
using NORRAREL.Automation.ProjectBusiness.Managers;
using MyTcpSocket.Protocol;
using common;
using BizEntity;
using NORRAREL.Automation.CallbackControl;
using PostSharp.Extensibility;
using HttpTransport;
using System.Windows.Forms;
using CommonUserControl;
using BizHelper;
using NORRAREL.Automation.Log;
using CommonUserControl.UserControls;
using ScanForGetOn.Controls;
using PlayVoice;
using NORRAREL.Automation.SmartTip;
using NORRAREL.Automation.Control.UserControls;

namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        /// <summary>
        /// 设置配置数据
        /// </summary>
        /// <param name="stSoundPath"></param>
        /// <param name="iSysType"></param>
        /// <param name="strSystemType"></param>
        /// <returns></returns>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "存放配置信息", false, UploadDataType.MonitorInforUpload, UploadDataType.Onboardvehicleoperation, UploadDataType.Voiceoverlog, UploadDataType.Loadingandunloading, UploadDataType.Scanaccountcheck)]
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Only forwards to LoadSoundConfig; this wrapper exists so the exception and
            // user-operation aspects run around the call, and the bool from the helper comes back
            // unchanged.
            return LoadSoundConfig(stSoundPath, iSysType, strSystemType);
        }

        /// <summary>
        /// 校验主页数据
        /// </summary>
        /// <returns></returns>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "检验主界面数据", false, UploadDataType.Loadingandunloading)]
        private bool CheckMainData()
        {
            // Private check that forwards to ValidateScanInput; its aspect lists only the
            // loading and unloading upload type.
            return ValidateScanInput();
        }

        /// <summary>
        /// 构造接口的入参
        /// </summary>
        /// <param name="package_Data"></param>
        /// <returns></returns>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "构造接口的入参", false)]
        private ScanForGetOn_Input GetDataUploadRequest(QueueGetOnEntity package_Data)
        {
            // Builds the server request through BuildGetOnRequest; the entity is passed on as
            // given.
            return BuildGetOnRequest(package_Data);
        }

        /// <summary>
        /// 和服务器通讯 进行数据上传
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "和服务器通讯 进行数据上传", false)]
        private int UploadDataFromDgvToServer(QueueGetOnEntity entity)
        {
            // The int result comes straight from DeleteGetOnRecord without any change.
            return DeleteGetOnRecord(entity);
        }

        /// <summary>
        /// 清空相关数据
        /// </summary>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "清空相关数据", false)]
        private void clearData()
        {
            // Clears checkWantedCode itself, so this wrapper only adds the aspects around the
            // clearing.
            checkWantedCode.Clear();
        }

        #region 追加分拨和分配 上传禁止道口
        /// <param name="code"></param>
        /// <returns></returns>
        /// <param name="exceptionCode">传对应的异常编码，对应ExceptionCodeEnum</param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "构造异常件上传的入参", false)]
        private BaseRequest<AbnormalMovingPartRequest> GetAbnormalMovingPartUploadRequest(string code, string strInfo, string strIoTypeName = null, string exceptionCode = null)
        {
            // The three optional values default to null and are handed on as they are;
            // exceptionCode, when given, is meant to match an ExceptionCodeEnum value.
            return BuildAbnormalMovingPartRequest(code, strInfo, strIoTypeName, exceptionCode);
        }

        /// <param name="strCode"></param>
        /// <param name="strInfo"></param>
        /// <param name="exceptionCode">传对应的异常编码，对应ExceptionCodeEnum</param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "异常件上传", false)]
        public void AbnormalMovingPartUpload(string strCode, string strInfo, string strIoTypeName = null, string exceptionCode = null)
        {
            // Optional values go through unchanged, so a caller that omits strIoTypeName or
            // exceptionCode sends null for them to the helper.
            UploadAbnormalMovingPart(strCode, strInfo, strIoTypeName, exceptionCode);
        }
        #endregion

        /// <param name="carcode"></param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill, "根据集包格口计算车牌屏信息", false)]
        private void GetCarNumInfoByCQ(string carcode)
        {
            // This is the only wrapper whose aspect names just the waybill operation type, and it
            // forwards to LoadCarNumInfo.
            LoadCarNumInfo(carcode);
        }

        /// <param name="packageCode">包牌码</param>
        /// <returns></returns>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "复泵确认包号", false, UploadDataType.Videoinspectionresults)]
        public string CheckAgainForPackage(string operationCode, string packageCode)
        {
            // Unlike the methods around it, this one also lists video inspection results as an
            // upload type on its aspect, so leave that attribute as it is.
            return CheckAgainPackageWeight(operationCode, packageCode);
        }

        /// <summary>
        /// 判断重量
        /// </summary>
        /// <param name="weight"></param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "判断重量", false)]
        public bool checkWeight(double weight, string code)
        {
            // The code is passed along with the weight, so the check can depend on which code is
            // being weighed.
            return CheckWeightDifference(weight, code);
        }

        /// <summary>
        /// 向队列里面增加相应的信息
        /// </summary>
        /// <param name="stPackageData"></param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "向队列里面增加相应的信息", false)]
        public bool setPackageData(Package_DataByQueueGetOn stPackageData)
        {
            // The result of adding to the queue is returned unchanged for the caller to act on.
            return ProcessScannedPackage(stPackageData);
        }

#region 检查格口InsertDataToList

        /// <summary>
        /// 将对应的集包记录插入到链表当中
        /// </summary>
        /// <param name="package_DataByQueue"></param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "将对应的集包记录插入到链表当中", false, UploadDataType.Videoinspectionresults)]
        public void InsertDataToList(QueueGetOnEntity package_DataByQueue)
        {
            // Also marked with video inspection results as an upload type, the same as
            // CheckAgainForPackage.
            InsertDataHistory(package_DataByQueue);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 1、获取QueueGetOnEntity实体
        /// 2、发送给队列
        /// 3、发送给http
        /// </summary>
        /// <param name="stPackageData"></param>
        /// <param name="bIsBagCode"></param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "处理包并封装入队对象", false)]
        private void FacadeEnqueue(Package_DataByQueueGetOn stPackageData, bool bIsBagCode)
        {
            // The bIsBagCode flag is passed through as given; the private SetPackageQueueModel
            // wrapper defaults it to false, so a caller that means a bag code has to set it
            // explicitly.
            EnqueuePackageForUpload(stPackageData, bIsBagCode);
        }

        /// <summary>
        /// DB单号极度转 内存单号
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "DB单号集度转内存单号", false)]
        private QueueGetOnEntity SetPackageQueueModel(Package_DataByQueueGetOn query, bool bIsBagCode = false)
        {
            // Defaults bIsBagCode to false, so a call with one argument builds the queue entity as
            // a non-bag record.
            return CreateQueueEntity(query, bIsBagCode);
        }
        #endregion

        /// <summary>
        /// 数据上传异步返回的回调函数
        /// </summary>
        /// <param name="callBackEntity"></param>
        [ExceptionAspect]
        [UserOperateAspect(OperateType.Waybill | OperateType.SackCode | OperateType.FocusCode, "数据上传异步返回的回调处理", false)]
        public void DataUploadCallBack(ExpWayBillCheckCallBackEntity callBackEntity)
        {
            // Reply handling for uploads lives in HandleUploadCallBack; the aspect here tags every
            // reply with the waybill, sack-code and focus-code operation types, whatever kind of
            // record it answers.
            HandleUploadCallBack(callBackEntity);
        }
    }
}
