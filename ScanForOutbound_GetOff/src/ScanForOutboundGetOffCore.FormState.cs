/*
 * Keeps the current form request as currentForm and exposes it to the page and the rest of the
 * class through small getters and setters. SetFormInput stores the request that the getters later
 * read. Setters update that stored form when one exists and then push the value to the page
 * through stored JavaScript callbacks with ExecuteAsync. The events keep no handlers of their own:
 * they forward subscriptions to the OwnerAction, PrimaryTextAction and SecondaryTextAction
 * delegates. The getters read currentForm without a null check, so SetFormInput or another
 * assignment must run before any of them is called.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;
using common;

using Newtonsoft.Json;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using Global;
using LannoZo;
using CefSharp;
using NORRAREL.Automation.Model;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 扫包、发件-装车
    /// </summary>
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        #region Form init

        #region property

        /// <summary>
        /// Adding or removing a handler here changes OwnerAction directly, so handlers on
        /// OwnerAction and on this event are the same set.
        /// </summary>
        public static event Action<ScanForOutboundGetOffCore> ScanForOutbound_GetOffFormLoad
        {
            add { OwnerAction += value; }
            remove { OwnerAction -= value; }
        }

        #endregion
        #endregion

        public bool GetAutoCreateCarCodeState()
        {
            return autoCreateCarCodeState;
        }
        public void SetAutoCreateCarCodeState(bool value)
        {
            autoCreateCarCodeState = value;
        }

        public PackageSize GetNorrarelSizeValue()
        {
            return currentForm.PackageSize;
        }

        /// <summary>
        /// 获取自动获取下个大屏网点_始发标记
        /// </summary>
        private bool GetIsAutoGetNextOrgCode()
        {
            return currentForm.AutoGetNextOrgCode;
        }
        /// <summary>
        /// 设置自动获取下个大屏网点_始发标记
        /// </summary>
        private void SetIsAutoGetNextOrgCodeValue(bool b)
        {
            // The stored form is updated only when one has been set, but the page is notified
            // either way; the null-conditional call does nothing if no callback was registered.
            if (currentForm != null)
            {
                currentForm.AutoGetNextOrgCode = b;
            }
            SetIsAutoGetNextOrgCode?.ExecuteAsync(b);
        }
        /// <summary>
        /// 2022-03-03  导入滛盈数据上传返回
        /// </summary>
        public void DropLatticeDataUploadCallback(string value)
        {
            DropLatticeDataUpload?.ExecuteAsync(value);
        }

        public void HasDropLatticeDataUploadCallback(bool value)
        {
            HasDropLatticeDataUpload?.ExecuteAsync(value);
        }
        /// <summary>
        /// 获取是否需要称重
        /// </summary>
        private bool GetIsNeedWeightValue()
        {
            return currentForm.IsNeedWeight;
        }

        /// <summary>
        /// 获取输入的货物重量
        /// </summary>
        private string GetPutinWeightValue()
        {
            // With IsBackLine "1" and RequiredWeight 0 the weight is reported as "0" whatever was
            // entered; otherwise InputWeight is returned, and appending "" turns a null value into
            // an empty string.
            if (GlobalConfig.IsBackLine == "1" && GlobalConfig.RequiredWeight == 0)
                return "0";
            else return currentForm.PackageSize.InputWeight + "";
        }

        /// <summary>
        /// 设置输入的货物重量
        /// </summary>
        public void SetPutinWeightValue(double value)
        {
            if (currentForm != null)
            {
                // The double is stored as text, so 2.5 becomes "2.5" formatted with the current
                // culture.
                currentForm.PackageSize.InputWeight = value + "";
            }
            SetPutinWeight?.ExecuteAsync(value);
        }
        /// <summary>
        /// 设置是否能输入重量
        /// </summary>
        private void SetPutinWeightEnable(bool b)
        {
            SetPutinWeightEnableFunc?.ExecuteAsync(b);
        }
        /// <summary>
        /// 设置是否显示拦截的语音框
        /// </summary>
        private void SetIsNeedVoiceLayerEnable(bool b)
        {
            IsNeedVoiceLayerFunc?.ExecuteAsync(b);
        }

        /// <summary>
        /// 获取是否验签锁定
        /// </summary>
        private bool GetIsCarcodeLockedValue()
        {
            return currentForm.LockedCarSignNum;
        }

        /// <summary>
        /// 获取下一场地是否锁定
        /// </summary>
        private bool GetIsNextWebPointLockedValue()
        {
            return currentForm.NextWebPointLock;
        }
        /// <summary>
        /// 设置提交按钮状态
        /// </summary>
        private void SetBtnSaveEnableValue(bool b)
        {
            // This callback is invoked without a null check, so it must be registered before this
            // method runs.
            SetBtnSaveEnable.ExecuteAsync(b);
        }
        /// <summary>
        /// 设置已发件，未到件的件数
        /// </summary>
        private void SetSentArrivingCountValue(int notSentCount, int notArrivingCount)
        {
            // The two counts are passed to the page by position: first the not-sent count, then
            // the not-arriving count.
            SetSentArrivingCount.ExecuteAsync(notSentCount, notArrivingCount);
        }
        /// <summary>
        /// 设置体积重量
        /// </summary>
        private void SetVolumnWeightValue(double weight)
        {
            if (currentForm != null)
            {
                // Volume weight is stored as text in the same way as the input weight, before the
                // page callback is invoked.
                currentForm.PackageSize.VolumnWeight = weight + "";
            }
            SetVolumnWeight.ExecuteAsync(weight);
        }

        private void ClearScanArea()
        {

        }
        /// <summary>
        /// 设置表单输入
        /// </summary>
        /// <param name="reqVo"></param>
        public bool SetFormInput(OnCodeGetReqVo reqVo)
        {
            MyDebug.WriteLine(JsonConvert.SerializeObject(reqVo));
            // The request object replaces the previous form, and the getters and setters work on
            // this object afterwards; it is logged as JSON first.
            currentForm = reqVo;
            return true;
        }
        public bool RecvTypeIsNormal()
        {
            // The result is true only when the form's RecvType equals NoramlRecvType.
            return ((currentForm.RecvType == NoramlRecvType) ? true : false);
        }

        public void ShowImageValue(string img64)
        {
            
        }

        #region 排序榜

        public void regist_ranklistupdate(IJavascriptCallback callback)
        {
            // Registering again under the same key replaces the earlier callback.
            callbackdic["ranklistupdatecallback"] = callback;
        }
        public void DisPlayRankList(RankingListEntity rankingListEntity)
        {
            // This uses the callback stored under the key set by regist_ranklistupdate.
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(rankingListEntity);
        }

        #endregion

        #region OnSetPckageData

        /// <summary>
        /// This property is another name for QueueGetOffItems, so reading or assigning it works on
        /// the same list.
        /// </summary>
        private List<QueueGetOffEntity> DataHistory
        {
            set { QueueGetOffItems = value; }
            get { return QueueGetOffItems; }
        }

        /// <summary>
        /// 为特殊补扣件提供绑定服务器数据的功能
        /// 只需要单号
        /// </summary>
        public event Action<String> OnSetPackageData
        {
            // Handlers are forwarded to PrimaryTextAction, which receives only the tracking
            // number.
            add { PrimaryTextAction += value; }
            remove { PrimaryTextAction -= value; }
        }

        #endregion

        #region OnGetNorrarelPackageCode

        /// <summary>
        /// 当包裹号输入时
        /// </summary>
        public event Action<String> OnGetNorrarelPackageCode
        {
            // Handlers are forwarded to SecondaryTextAction, which receives the package code.
            add { SecondaryTextAction += value; }
            remove { SecondaryTextAction -= value; }
        }

        #endregion

        #region 对异形件的排序进行排序

        /// <summary>
        /// 判断配置文件是否允许对异形件进行排序
        /// </summary>
        public bool HasSpecialShapedSorting()
        {
            return GlobalConfig.IsAllowSpecialShapedSorting;
        }

        public void SetSpecialSharpedLitticeNoToElrolin(bool isChecked)
        {
            // The checkbox state is passed unchanged to SendSpecialSharpLitticeNo.
            SendSpecialSharpLitticeNo(isChecked);
        }

        #endregion
    }
}
