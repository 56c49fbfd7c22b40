/*
 * Assembles the main page view model from a print management service and three child view models,
 * all set by Unity property injection. Unity then calls Initialize, which gives each child a weak
 * back-reference to this parent. That lets the children reach the parent without keeping it alive.
 */
using HttpTransport.DataService;
using System;
using System.Windows;
using Unity;
using PostSharp.Aspects;
using MvvmExtension;

namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// 主页面视图模型
    /// </summary>
    public class MainViewModel
    {
        /// <summary>
        /// 消息通知
        /// </summary>
        public Notification<string> MessageNotification;

        /// <summary>
        /// 打印管理服务
        /// </summary>
        private PrintManagementService _PMService;

        /// <summary>
        /// 获取或设置打印管理服务
        /// </summary>
        [Dependency]
        public PrintManagementService PM_Service
        {
            // Filled in by the Unity container because of the Dependency attribute when it
            // resolves this class.
            set { _PMService = value; }
            get { return _PMService; }
        }

        /// <summary>
        /// 运单视图模型
        /// </summary>
        private PackageViewModel _packageViewModel;

        /// <summary>
        /// 获取或设置运单视图模型
        /// </summary>
        [Dependency]
        public PackageViewModel PackageVM
        {
            // Must be set before Initialize runs, because Initialize dereferences it.
            set { _packageViewModel = value; }
            get { return _packageViewModel; }
        }

        /// <summary>
        /// 打印记录视图模型
        /// </summary>
        private PrintHistoryViewModel _printHistoryViewModel;

        /// <summary>
        /// 获取或设置打印记录视图模型
        /// </summary>
        [Dependency]
        public PrintHistoryViewModel PrintHistoryVM
        {
            set { _printHistoryViewModel = value; }
            get { return _printHistoryViewModel; }
        }
        /// <summary>
        /// 打印方式视图模型
        /// </summary>
        private PrintCommandViewModel _printCommandViewModel;

        /// <summary>
        /// 获取或设置打印方式视图模型
        /// </summary>
        [Dependency]
        public PrintCommandViewModel PrintCommandVM
        {
            set { _printCommandViewModel = value; }
            get { return _printCommandViewModel; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainViewModel()
        {
        }

        
        /// <summary>
        /// 初始化方法
        /// </summary>
        [InjectionMethod]
        public void Initialize()
        {
            // Unity injects properties before it calls injection methods, so all three children
            // exist here. If any child is null, this throws. A weak reference avoids a strong
            // parent-child cycle.
            PackageVM.ParentViewModel = new WeakReference<MainViewModel>(this);
            PrintHistoryVM.ParentViewModel = new WeakReference<MainViewModel>(this);
            PrintCommandVM.ParentViewModel = new WeakReference<MainViewModel>(this);
        }
    }
}
