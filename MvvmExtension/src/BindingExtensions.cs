using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MvvmExtension
{
    /// <summary>Binds a control's property to a view model's property.</summary>
    public static class BindingExtensions
    {
        public static Binding OneWayBinding(this Control control, string propertyName, object dataSource, string dataMember)
        {
            return Follow(control.DataBindings.Add(propertyName, dataSource, dataMember, true, DataSourceUpdateMode.Never));
        }

        public static Binding TwoWayBinding(this Control control, string propertyName, object dataSource, string dataMember)
        {
            return Follow(control.DataBindings.Add(propertyName, dataSource, dataMember, true, DataSourceUpdateMode.OnPropertyChanged));
        }

        /// <summary>Mono's bindings do not listen to INotifyPropertyChanged: the control reads the value again when the view model reports it changed.</summary>
        private static Binding Follow(Binding binding)
        {
            if (binding.DataSource is INotifyPropertyChanged source)
            {
                source.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != binding.BindingMemberInfo.BindingField) return;
                    if (binding.Control.InvokeRequired) binding.Control.BeginInvoke(new Action(binding.ReadValue));
                    else binding.ReadValue();
                };
            }
            return binding;
        }
    }
}
