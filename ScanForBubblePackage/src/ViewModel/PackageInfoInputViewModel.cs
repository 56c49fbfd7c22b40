/*
 * Backs a package scan-entry screen. EndInput checks the entered sizes and derives a dimensional
 * weight. Save checks the scanned code through a remote call, rejects zero sizes, updates running
 * totals and, for codes not classed as packages, queues a JSON upload record and shows a copy in
 * the statistics list. Codes that fail the check are reported through a separate abnormal-item
 * upload. The main view model is reached through the MainVM weak reference and supplies warnings,
 * the upload queue, a focus callback and login data; Save uses whatever DimensionalWeight EndInput
 * or SetEditPackage last set.
 */
using CloneExtensions;
using common;
using Global;
using HttpTransport;
using MyTcpSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScanForBubblePackage.Model;
using System;
using System.Windows.Forms;
using Unity;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;

namespace ScanForBubblePackage.ViewModel
{
    public class PackageInfoInputViewModel : BaseViewModel
    {
        private MyHttpTransport httpService;

        /// <summary>
        /// Unity fills this by property injection when the view model is resolved through the
        /// container.
        /// </summary>
        [Dependency]
        public MyHttpTransport HttpService
        {
            get { return httpService; }
            set
            {
                httpService = value;
            }
        }

        /// <summary>
        /// A single instance is reused for every scan; Save clones it before queuing, so later
        /// edits do not change queued items.
        /// </summary>
        private PackageModel editPackage = new PackageModel();
        /// <summary>
        /// 批量扫描编辑 包裹
        /// </summary>
        public PackageModel EditPackage
        {
            get { return editPackage; }
            set
            {
                editPackage = value;
            }
        }

        /// <summary>
        /// Running count of accepted scans. Save increments it for both packages and non-packages.
        /// </summary>
        private int sum = 0;
        /// <summary>
        /// 扫件 数量
        /// </summary>
        public int Sum
        {
            set
            {
                SetValue(ref sum, value, "Sum");
            }
            get
            {
                return sum;
            }
        }

        /// <summary>
        /// Running total of dimensional weight. Save adds to it only for items that are not
        /// packages.
        /// </summary>
        private double dimensionalWeightSum = 0;
        public double DimensionalWeightSum
        {
            set
            {
                SetValue(ref dimensionalWeightSum, value, "DimensionalWeightSum");
            }
            get
            {
                return dimensionalWeightSum;
            }
        }

        /// <summary>
        /// Run after size entry. It validates each dimension against 500 and recomputes
        /// DimensionalWeight from the result.
        /// </summary>
        public void EndInput()
        {
            MainViewModel mVM = MainVM.Target as MainViewModel;
            if (mVM != null)
            {
                // The warning is judged on the raw values, before they are reset below; exactly
                // 500 is still accepted.
                mVM.Warning = (EditPackage.SizeX > 500 || EditPackage.SizeY > 500 || EditPackage.SizeZ > 500);
                if (mVM.Warning)
                {
                    mVM.WarningInfo = "长宽高数值超过500CM，数值过大，请重新输入";
                }
            }
            // Oversized dimensions become 0, so a later Save stops at its zero-size check until
            // the user enters a new value.
            EditPackage.SizeX = EditPackage.SizeX > 500 ? 0 : EditPackage.SizeX;
            EditPackage.SizeY = EditPackage.SizeY > 500 ? 0 : EditPackage.SizeY;
            EditPackage.SizeZ = EditPackage.SizeZ > 500 ? 0 : EditPackage.SizeZ;

            // Weight applies when the three sides sum to more than 90 or any side exceeds 40.
            // Example: 50, 40, 20 sums to 110, so 40000 / 10000 gives 4; 30, 30, 20 sums to 80
            // with no side over 40, so the weight is 0.
            if ((EditPackage.SizeX + EditPackage.SizeY + EditPackage.SizeZ > 90)
                || (EditPackage.SizeX > 40 || EditPackage.SizeY > 40 || EditPackage.SizeZ > 40))
            {
                EditPackage.DimensionalWeight = Math.Round(EditPackage.SizeX * EditPackage.SizeY * EditPackage.SizeZ / 10000, 2);
            }
            else
            {
                EditPackage.DimensionalWeight = 0;
            }
        }

        /// <summary>
        /// Reports a code that failed CodeCheck, with strInfo as deviceType and DaTouBi as
        /// errorCode. Any exception is caught and logged, so the caller never sees a failure.
        /// </summary>
        public void AbnormalMovingPartUpload(string strCode, string strInfo, string strIoTypeName = null, string strWeight = null, string DaTouBi = null)
        {
            try
            {
                // createTime takes UTC ticks, subtracts the tick count at 1970-01-01 UTC and
                // divides by 10000, giving Unix milliseconds.
                BaseRequest<AbnormalMovingPartRequest> request = new BaseRequest<AbnormalMovingPartRequest>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = new AbnormalMovingPartRequest()
                    {
                        containerNo = "",
                        effectiveTypeCode = null,
                        frequencyNo = null,
                        empCode = GlobalConfig.LoginInfoData.userCode,
                        ioType = "",
                        nextOrgCode = "",
                        opCode = "179",
                        orgCode = GlobalConfig.LoginInfoData.orgCode,
                        createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                        previousOrgCode = "",
                        waybillNo = strCode,
                        weight = "",
                        deviceType = strInfo,
                        errorCode = DaTouBi,
                        extend1 = "",
                        extend2 = "",
                        extend3 = ""
                    }
                };

                var response = new HttpFacade().AbnormalMovingPartDataUpload(request);
                // The outcome is only logged; nothing is retried or shown to the user.
                if (!response.isSuccess)
                {
                    LogHelper.WriteLog("异常走件上传失败" + response.respMessage);
                }
                else
                {
                    LogHelper.WriteLog("异常走件上传成功" + response.respMessage);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("异常走件方法调用异常" + ex);
            }
        }

        /// <summary>
        /// 检查获取的编号 NORRARELHttpTransport.CheckCodesAndType
        /// </summary>
        public bool CodeCheck(string code, out bool isPackage, out string Ret)
        {
            // Sends a one-element array, so only this code's result is read.
            var ret = NORRAREL.Automation.AcceptData.NORRARELHttpTransport.CheckCodesAndType(new string[] { code });
            isPackage = (ret.ResultCode == "200" && ret.Type == "CODE0002");
            Ret = ret.Info;
            // A code is valid only when the result code is "200" and the type is one of two
            // values. isPackage is true for just the second of these.
            return ret.ResultCode == "200" && (ret.Type == "CODE0001" || ret.Type == "CODE0002");
        }

        public void SaveCommand()
        {
            // Trims before validation, so surrounding whitespace from the scanner never reaches
            // CodeCheck or the upload.
            EditPackage.Id = EditPackage.Id?.Trim();
            Save();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="bIsDeviceData">面单数据是否自热装置获取 是：1，否：0</param>
        public void Save(bool bIsDeviceData = false)
        {
            MainViewModel mVM = MainVM.Target as MainViewModel;
            if (mVM == null)
            {
                LogHelper.WriteLog("MainVM.Target as MainViewModel 為空");
                return;
            }
            // Clears any warning left by EndInput before the new checks run.
            mVM.Warning = false;

            string Ret = string.Empty;

            // A failed code is reported upstream and shown to the user, and nothing is counted.
            if (!CodeCheck(EditPackage.Id, out bool isPackage, out Ret))
            {
                AbnormalMovingPartUpload(EditPackage.Id, Ret);
                mVM.ShowWarning(Ret);
                return;
            }
            else if (EditPackage.SizeX == 0 || EditPackage.SizeY == 0 || EditPackage.SizeZ == 0)
            {
                mVM.ShowWarning("长宽高不能为零");
                return;
            }
            // Reached only for valid codes with three non-zero sizes.
            Sum++;
            DimensionalWeightSum += EditPackage.DimensionalWeight;

            EditPackage.ScanTime = DateTime.Now;
            EditPackage.State = "正在上传！";
            EditPackage.IsPackage = isPackage;
            // Packages are counted but not queued. Their weight is taken back out, so the total
            // covers only non-packages, and focus returns to the scan input.
            if (isPackage)
            {
                mVM.ScanFocuse?.Invoke();
                DimensionalWeightSum -= EditPackage.DimensionalWeight;
            }
            else
            {
                // The clone is what the queue references weakly and the list shows. The JSON
                // content is built at once from EditPackage, so it fixes the values at scan time.
                var data = EditPackage.GetClone<PackageModel>();
                mVM.DataQueue.Add(new QueueDataModel()
                {
                    Data = new WeakReference(data),
                    Content = GetAddParamsJsonStr("NEW", EditPackage, false),
                    OperationType = "NEW"
                });
                // The list insert is marshalled through the first open form, which puts it on the
                // UI thread; newest items go first.
                Application.OpenForms[0]?.Invoke(new Action(() =>
                {
                    mVM.StatisticsVM.PackageList.Insert(0, data);
                }));
            }
        }

        /// <summary>
        /// Copies fields into the existing EditPackage rather than replacing it. A null model
        /// clears them to null or 0. ScanTime, State and IsPackage keep their previous values.
        /// </summary>
        public void SetEditPackage(PackageModel model)
        {
            EditPackage.Id = model?.Id;
            EditPackage.SizeX = model == null ? 0 : model.SizeX;
            EditPackage.SizeY = model == null ? 0 : model.SizeY;
            EditPackage.SizeZ = model == null ? 0 : model.SizeZ;
            EditPackage.Info = model?.Info;
            EditPackage.DimensionalWeight = model == null ? 0 : model.DimensionalWeight;
        }

        /// <summary>
        /// 拼接信息
        /// </summary>
        /// <param name="bIsDeviceData">面单数据是否自热装置获取 是：1，否：0</param>
        public string GetAddParamsJsonStr(string operation, PackageModel model, bool bIsDeviceData = false)
        {
            var opRecord = new JObject();
            opRecord.Add("auxOpCode", operation);
            // Milliseconds from 08:00 on 1970-01-01 to the local ScanTime, with no time-zone
            // conversion.
            opRecord.Add("createTime", (long)(model.ScanTime.Subtract(new DateTime(1970, 1, 1, 8, 0, 0))).TotalMilliseconds);
            // 获取设备类型
            opRecord.Add("deviceType", GlobalConfig.CurrentDeviceType.ToString());
            opRecord.Add("ioType", "01");
            opRecord.Add("waybillNo", model.Id);
            opRecord.Add("opCode", 179);
            opRecord.Add("pkgWidth", model.SizeX.ToString());
            opRecord.Add("pkgLength", model.SizeY.ToString());
            opRecord.Add("pkgHeight", model.SizeZ.ToString());

            // Packages always send "0", whatever DimensionalWeight holds.
            opRecord.Add("volumeWeight", model.IsPackage ? "0" : model.DimensionalWeight.ToString());

            opRecord.Add("createUserCode", (MainVM.Target as MainViewModel)?.LoginInfo.UserCode);
            opRecord.Add("createUserName", (MainVM.Target as MainViewModel)?.LoginInfo.UserName);
            opRecord.Add("orgCode", (MainVM.Target as MainViewModel)?.LoginInfo.OrgCode);
            opRecord.Add("createOrgCode", (MainVM.Target as MainViewModel)?.LoginInfo.OrgCode);
            opRecord.Add("createTerminal", (MainVM.Target as MainViewModel)?.LoginInfo.Mac);

            // 道口信息
            opRecord.Add("inOutFlag", GlobalConfig.InOutFlag);

            // bIsDeviceData only affects this flag. extend2 records the package classification as
            // "20" or "10".
            opRecord.Add("extend1", bIsDeviceData ? "1" : "0");
            opRecord.Add("extend2", model.IsPackage ? "20" : "10");
            opRecord.Add("extend3", "");

            var body = new JObject();
            body.Add("mac", (MainVM.Target as MainViewModel)?.LoginInfo.Mac);

            body.Add("aviType", 0);
            body.Add("trace", 0);
            body.Add("isFirstTransfer", 1);
            body.Add("mty", 140.ToString());
            body.Add("opRecord", opRecord);

            // Wraps the body in an envelope with device MAC and type and returns it serialized as
            // the queue item's content.
            return JsonConvert.SerializeObject(new JObject()
            {
                { "devMac", (MainVM.Target as MainViewModel)?.LoginInfo.Mac},
                { "devType", GlobalConfig.CurrentDeviceType.ToString() },
                {"body",body }
            });
        }
    }
}
