/*
 * Abstract base for view models that can hold a link back to their MainViewModel parent.
 */
using MvvmExtension;
using System;
using PostSharp.Patterns.Diagnostics;

namespace PackagePrint.ViewModel
{
    public abstract class BaseViewModel : BindingBase
    {
        /// <summary>
        /// Weak link, so the child does not keep its parent alive; null until assigned.
        /// </summary>
        private WeakReference<MainViewModel> _parentViewModel;

        [Log]
        public WeakReference<MainViewModel> ParentViewModel
        {
            set { _parentViewModel = value; }
            get { return _parentViewModel; }
        }

        [Log]
        protected BaseViewModel()
        {

        }
    }
}
