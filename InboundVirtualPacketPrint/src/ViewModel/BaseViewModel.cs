/*
 * Abstract base for view models that holds a weak reference back to the main view model.
 */
using System;
using Common;
using MvvmExtension;

namespace InboundVirtualPacketPrint.ViewModel
{
    public abstract class BaseViewModel : BindingBase
    {
        protected BaseViewModel()
        {
        }

        /// <summary>
        /// 父ViewModel的引用
        /// </summary>
        private WeakReference<MainViewModel> _parentViewModel;

        /// <summary>
        /// Readers must use TryGetTarget, since the target may already be collected.
        /// </summary>
        public WeakReference<MainViewModel> ParentViewModel
        {
            get => _parentViewModel;
            set => _parentViewModel = value;
        }
    }
}
