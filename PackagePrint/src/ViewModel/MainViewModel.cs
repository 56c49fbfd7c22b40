using System;
using MvvmExtension;
using Unity;

namespace PackagePrint.ViewModel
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
        /// 包签视图模型
        /// </summary>
        [Dependency]
        public PackageViewModel PackageVM { get; set; }

        /// <summary>
        /// 打印记录视图模型
        /// </summary>
        [Dependency]
        public PrintHistoryViewModel PrintHistoryVM { get; set; }

        /// <summary>
        /// 打印方式视图模型
        /// </summary>
        [Dependency]
        public PrintCommandViewModel PrintCommandVM { get; set; }

        /// <summary>
        /// 初始化方法
        /// </summary>
        [InjectionMethod]
        public void Initialize()
        {
            PackageVM.ParentViewModel = new WeakReference<MainViewModel>(this);
            PrintHistoryVM.ParentViewModel = new WeakReference<MainViewModel>(this);
            PrintCommandVM.ParentViewModel = new WeakReference<MainViewModel>(this);
        }
    }
}
