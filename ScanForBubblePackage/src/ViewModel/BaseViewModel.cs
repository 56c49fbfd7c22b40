using System;
using MvvmExtension;

namespace ScanForBubblePackage.ViewModel
{
    /// <summary>
    /// 视图模型基类：属性通知与主视图模型（弱引用）
    /// </summary>
    public abstract class BaseViewModel : BindingBase
    {
        public WeakReference MainVM { get; set; }
    }
}
