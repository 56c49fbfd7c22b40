using HttpTransport;
using HttpTransport.DataService;
using PostSharp;
using Unity;
using MvvmExtension;
using System;

namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// 打印命令视图模型
    /// </summary>
    public class PrintCommandViewModel : BaseViewModel
    {
        /// <summary>
        /// 打印服务实例
        /// </summary>
        PackagePrintService printService;
        /// <summary>
        /// 打印管理服务实例
        /// </summary>
        PrintManagementService managementService;

        /// <summary>
        /// Unity fills this property only when the view model is resolved through the container,
        /// after the constructor has run, so it is still null inside the constructor and stays null
        /// if the instance is created with new.
        /// </summary>
        [Dependency]
        /// <summary>
        /// 打印服务
        /// </summary>
        public PackagePrintService PrintService { set => printService = value; get => printService; }

        /// <summary>
        /// Injected the same way as PrintService, so neither service can be used from the
        /// constructor.
        /// </summary>
        [Dependency]
        /// <summary>
        /// 打印管理服务
        /// </summary>
        public PrintManagementService ManagementService { set => managementService = value; get => managementService; }

        /// <summary>
        /// 打印信息视图模型
        /// </summary>
        PrintingDialogFormViewModel printingInfoVM;

        /// <summary>
        /// 显示打印信息通知
        /// </summary>
        public Notification<PrintingDialogFormViewModel> ShowPrintingInfo
        {
            set => showPrintingInfo = value;
            get => showPrintingInfo;
        }
        /// <summary>
        /// Null until something assigns a notification, so anything raising it must check for null
        /// first.
        /// </summary>
        Notification<PrintingDialogFormViewModel> showPrintingInfo;

        /// <summary>
        /// 打印前回调函数
        /// </summary>
        public Func<HttpApiResponse> BeforePrint { set => beforePrint = value; get => beforePrint; }

        /// <summary>
        /// 打印前回调函数
        /// </summary>
        Func<HttpApiResponse> beforePrint;

        /// <summary>
        /// 开始打印命令（带当前打印总数）
        /// </summary>
        /// <param name="currentTotalCount">当前打印总数</param>
        public void Print(int currentTotalCount)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintCommandViewModel()
        {
        }
    }
}
