/*
 * View model for a list of packages that keeps the list and the current selection, and deletes the
 * selected entry. Setting the selection passes that package to the main view model's input view
 * model so it can be edited there. Delete checks that the main view model exists, that a package
 * is selected and that the user confirms. It then either removes a package without a Key from the
 * list only, or sends a DELETE request through the injected HTTP transport and removes the package
 * only when the server reply says it succeeded. Changes to the list are run through Invoke on the
 * first open form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Unity;
using CloneExtensions;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScanForBubblePackage.Model;
using LannoZo;
using common;
using System.Windows.Forms;

namespace ScanForBubblePackage.ViewModel
{
    public class StatisticsViewModel : BaseViewModel
    {
        #region 字段

        private MyHttpTransport bl;

        private PackageModel selectedPackage;

        private BindingList<PackageModel> packageList;

        #endregion

        #region 内部模块

        /// <summary>
        /// Unity fills this property when the container resolves the view model, so an instance
        /// created with new has a null transport.
        /// </summary>
        [Dependency]
        public MyHttpTransport HttpServer
        {
            set
            {
                bl = value;
            }
            get
            {
                return bl;
            }
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// 选择包裹
        /// </summary>
        public PackageModel SelectedPackage
        {
            get
            {
                return selectedPackage;
            }
            set
            {
                // The selection is stored before it is passed on, and a null selection is passed
                // on as well.
                selectedPackage = value;
                //设置包裹
                var VM = MainVM.Target as MainViewModel;
                if (VM != null)
                {
                    VM.PackageInfoInputVM.SetEditPackage(value);
                }
            }
        }

        /// <summary>
        /// 包裹记录 
        /// </summary>
        public BindingList<PackageModel> PackageList
        {
            get
            {
                return packageList;
            }
            set
            {
                SetValue(ref packageList, value);
            }
        }

        #endregion

        #region 构造

        public StatisticsViewModel()
        {
            // The list starts empty, so Remove and data binding never meet a null list.
            PackageList = new BindingList<PackageModel>();
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 删除
        /// </summary>
        public void Delete()
        {
            var VM = MainVM.Target as MainViewModel;

            if (VM == null)
            {
                // When there is no main view model, the method only writes a log entry, so the
                // user sees no message.
                LogHelper.WriteLog("单计泡　delete 48 mvm is null");
                return;
            }

            //检查是否选择包裹
            if (SelectedPackage == null)
            {
                VM.ShowWarning("请选择一个包裹");
                return;
            }

            //是否删除
            if (MessageBox.Show("是否确定要删除此数据？", "删除", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.OK)
            {
                return;
            }

            //检查是否为本地数据
            if (string.IsNullOrEmpty(SelectedPackage.Key))
                //本地数据
                Application.OpenForms[0]?.Invoke(new Action(RemoveSelectedPackageFormPackageList));
            else
            {
                //发送数据
                var res = HttpServer.DeleteBubblePackage(VM.PackageInfoInputVM.GetAddParamsJsonStr("DELETE", SelectedPackage, false));
                // An empty reply ends the method without any message.
                if (!string.IsNullOrEmpty(res))
                {
                    //解析返回结果
                    try
                    {
                        var jobj = JsonConvert.DeserializeObject<JObject>(res);
                        // Only a respcode of "000" counts as success. Any other code shows the
                        // server's respMessage instead.
                        if (jobj != null && jobj.Value<string>("respcode").Equals("000"))
                        {

                            Application.OpenForms[0]?.Invoke(new Action(() =>
                            {
                                // SelectedPackage is read when the delegate runs on the form's
                                // thread, not when it is queued.
                                PackageList.Remove(SelectedPackage);
                            }));


                        }
                        else
                        {
                            VM.ShowWarning(jobj.Value<string>("respMessage"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from parsing the reply are shown as warnings and are not
                        // rethrown.
                        VM.ShowWarning(ex.Message);
                    }
                }
            }

        }

        #endregion

        #region 内部事件
        /// <summary>
        /// 从包裹列表中移除选中包裹
        /// </summary>
        void RemoveSelectedPackageFormPackageList()
        {
            // Removes the package by reference. If the package is no longer in the list, nothing
            // changes.
            PackageList.Remove(SelectedPackage);
        }
        #endregion
    }
}
