/*
 * Bridges this core object and a CefSharp page. Each JavaScript callback is a property that
 * fetches itself from the base class by its own name. Small wrapper methods either read current
 * values from the in-memory currentForm or push new values to the page through those callbacks.
 * Reads and writes therefore go to different places: the getters here never touch the page, and
 * the setters write no currentForm field themselves.
 */
using System.Collections.Generic;
using LannoZo;
using CefSharp.WinForms;
using HttpTransport;
using CefSharp;
using BizEntity;

using CurrentNameSpace = ScanForOutbound_GetOff;
using PostSharp.Aspects;
using PostSharp.Extensibility;

using common;
using common.AOP;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// ScanForOutboundGetOffCore
    /// </summary>
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        // 文章号、下站点在内存中都是对象类型，需要从对象类型中存取值

        // 回调以属性名登记
        IJavascriptCallback GetJavascriptCallback([System.Runtime.CompilerServices.CallerMemberName] string key = null)
        {
            // The key defaults through CallerMemberName. When a property getter calls this with no
            // argument, the key is that property's name, for example "SetPutinWeight", so renaming
            // a property changes which callback it fetches.
            return base.GetJavascriptCallback(key);
        }



        // 上传本地数据
        IJavascriptCallback DataUploadJavascriptCallback { get { return GetJavascriptCallback(); } }
        // 重量
        IJavascriptCallback GetPutinWeight { get { return GetJavascriptCallback(); } }
        // 设置重量
        IJavascriptCallback SetPutinWeight { get { return GetJavascriptCallback(); } }
        // 启用重量
        IJavascriptCallback SetPutinWeightEnableFunc { get { return GetJavascriptCallback(); } }

        // 是否显示语音启停
        IJavascriptCallback IsNeedVoiceLayerFunc { get { return GetJavascriptCallback(); } }
        IJavascriptCallback GetIsCarcodeLocked { get { return GetJavascriptCallback(); } }
        // 设置选择表格Item
        IJavascriptCallback SetTableItemSelect { get { return GetJavascriptCallback(); } }
        // 设置体积重量
        IJavascriptCallback SetVolumnWeight { get { return GetJavascriptCallback(); } }


        // 设置保存按钮的可使用
        IJavascriptCallback SetBtnSaveEnable { get { return GetJavascriptCallback(); } }
        // 图片上传完毕
        IJavascriptCallback UploadLoadCallback { get { return GetJavascriptCallback(); } }
        // 显示图片
        IJavascriptCallback ShowImage { get { return GetJavascriptCallback(); } }
        // 设置已装件数
        IJavascriptCallback SetNumberInCar { get { return GetJavascriptCallback(); } }
        // 设置修改错误
        IJavascriptCallback SetModifyError { get { return GetJavascriptCallback(); } }
        // 设置修改成功
        IJavascriptCallback SetModifySuccess { get { return GetJavascriptCallback(); } }
        // 设置删除成功
        IJavascriptCallback SetDeleteSuccess { get { return GetJavascriptCallback(); } }
        IJavascriptCallback SetSentArrivingCount { get { return GetJavascriptCallback(); } }

        IJavascriptCallback SetCarNumInfo { get { return GetJavascriptCallback(); } }
        IJavascriptCallback SetIsNeedWeight { get { return GetJavascriptCallback(); } }
        IJavascriptCallback DropLatticeDataUpload { get { return GetJavascriptCallback(); } }
        IJavascriptCallback HasDropLatticeDataUpload { get { return GetJavascriptCallback(); } }
        IJavascriptCallback SetCarCodeLockPromot { get { return GetJavascriptCallback(); } }
        #region 业务逻辑方法
        [Rethow]
        private string GetPacketCodeValue()  // 文章号
        {
            return currentForm.PacketCode;
        }

        // 下一站点
        private void SetNextWebPointValue(string value)
        {
            // The null-conditional call does nothing when no SetNextWebPoint callback is
            // available. ExecuteAsync is not awaited, so the page update may finish after this
            // method returns.
            SetNextWebPoint?.ExecuteAsync(value);
        }

        // 错误信息
        private void SetErrorMsg(string msg)
        {
            SetErrorMessage.ExecuteAsync(msg);
        }
        /// <summary>
        /// Routes the message to exactly one place. With log set, it is only written through
        /// LogHelper and the page shows nothing; by default it is shown on the page and not logged.
        /// </summary>
        private void SetOrLogErrorMsg(string msg, bool log = false)
        {
            if (log)
            {
                LogHelper.WriteLog(msg);
            }
            else
            {
                SetErrorMsg(msg);
            }
        }

        /// <summary>
        /// 获取下一站点的内存值
        /// </summary>
        /// <returns></returns>
        private string GetNextWebPointValue()
        {
            // Reads from currentForm rather than the page, so it returns the value stored there,
            // not one just pushed by SetNextWebPointValue.
            return currentForm.NextWebPoint;
        }

        /// <summary>
        /// 设置文章号的内存值
        /// </summary>
        /// <param name="value"></param>
        private void SetPacketCodeValue(string value)
        {
            SetPacketCode?.ExecuteAsync(value);
        }

        private void SetRecvTypeValue(string value)
        {
            SetRecvType?.ExecuteAsync(value);
        }

        /// <summary>
        /// The list and the default value reach the page together in a single callback invocation.
        /// </summary>
        private void SetRecvTypesValue(List<ioTypes_Array_Data> items, string defaultValue)
        {
            SetRecvTypes?.ExecuteAsync(items, defaultValue);
        }

        private string GetRecvTypeValue()
        {
            return currentForm.RecvType;
        }

        /// <summary>
        /// 获取车牌号
        /// </summary>
        /// <returns></returns>
        [Rethow]
        public string GetCarSignNumValue()
        {
            return currentForm.CarSignNum;
        }

        /// <summary>
        /// 获取车牌号
        /// </summary>
        /// <returns></returns>
        [Rethow]
        public string GetVehiclePlateNoValue()
        {
            // Unlike GetCarSignNumValue, this reads CarNumInfo, a separate currentForm field,
            // despite the identical summary.
            return currentForm.CarNumInfo;
        }

        /// <summary>
        /// 显示并发送车牌号
        /// </summary>
        /// <param name="value"></param>
        [Rethow]
        public void SetCarSignNumberValue(string value,bool sendCardSignMessage=true,string cpCode="")
        {
            // The page display is updated first, then the static DisplayCarSign handler is
            // started, then the optional message is sent.
            SetCarSignNum?.ExecuteAsync(value);
            // BeginInvoke with no callback or state starts the handler without waiting for or
            // collecting its result; the null-conditional skips it when no handler is attached.
            CurrentNameSpace.ScanForOutboundGetOffCore.DisplayCarSign?.BeginInvoke(value, null, null);
            // Passing false only updates the displays; cpCode defaults to empty and is forwarded
            // unchanged.
            if (sendCardSignMessage)
            {
                SendInputCarSignMessage(value, cpCode);
            }
        }

        public string GetNextWebPointNameValue()
        {
            return currentForm.NextWebPointName;
        }

        public void SetNextWebPointNameValue(string value)
        {
            SetNextWebPointName?.ExecuteAsync(value);
        }

        /// <summary>
        /// The flag comes from currentForm; the IsNeedVoiceLayerFunc page callback is not consulted
        /// here.
        /// </summary>
        public bool IsNeedVoiceLayer()
        {
            return currentForm.IsNeedVoiceLayer;
        }

        [Rethow]
        public bool NotCheckReScan()
        {
            return currentForm.NotCheckReScan;
        }

        #endregion
    }
}
