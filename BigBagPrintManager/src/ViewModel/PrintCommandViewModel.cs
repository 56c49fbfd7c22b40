/*
 * Gathers what a print action needs: Unity injects the print and print-management services, a
 * notification can show a printing-dialog view model, and a BeforePrint callback can return an
 * HttpApiResponse for Print to work with.
 */
using HttpTransport;
using HttpTransport.DataService;
using MvvmExtension;
using System;
using System.Security.Claims;
using Unity;

namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// 统一的打印指令ViewModel
    /// </summary>
    public class PrintCommandViewModel : BaseViewModel
    {
        private PrintingDialogFormViewModel printingInfoVM;

        #region 绑定属性
        /// <summary>
        /// 打印服务
        /// </summary>
        [Dependency]
        public PackagePrintService PrintService
        {
            get;
            // The setter stays public because Unity's [Dependency] injection assigns it when the
            // container resolves this view model; creating it with new leaves it null.
            set;
        }

        /// <summary>
        /// 打印管理服务
        /// </summary>
        [Dependency]
        public PrintManagementService ManagementService
        {
            get;
            set;
        }

        /// <summary>
        /// 打印信息弹窗
        /// </summary>
        public Notification<PrintingDialogFormViewModel> ShowPrintingInfo
        {
            set;get;
        }

        /// <summary>
        /// 打印之前要执行的代码
        /// </summary>
        public Func<HttpApiResponse> BeforePrint { set; get; } 

        #endregion

        #region 绑定命令
        /// <summary>
        /// 打印指令
        /// </summary>
        public void Print(int currentTotalCount)
        {
        }
        #endregion
    }
}
