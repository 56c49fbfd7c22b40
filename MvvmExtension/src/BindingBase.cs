/*
 * Base for view models that raise PropertyChanged only when a value really changes, marshalling
 * the event through the first open form.
 */
using common;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Concurrent;
using PostSharp.Aspects.Serialization;

namespace MvvmExtension
{
    public abstract class BindingBase : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler propertyChangedHandler;
        protected void SetValue<T>(ref T target, T value, [CallerMemberName] string propertyName = null)
        {
            // Null to null, or values that compare Equal, count as unchanged, so no event is
            // raised.
            if (target == null && value != null || (target != null && !target.Equals(value)))
            {
                target = value;
                // With no open form, or one without a handle, the field still changes but no event
                // fires; Invoke blocks until handlers finish.
                if (Application.OpenForms.Count == 0)
                {
                    return;
                }
                var form = Application.OpenForms[0];
                if (form != null && form.IsHandleCreated)
                {
                    form.Invoke(new Action(() => {
                        propertyChangedHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    }));
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChangedHandler += value;
            }

            remove
            {
                propertyChangedHandler -= value;
            }
        }
    }
}
