using System.Windows.Forms;

namespace MvvmExtension
{
    /// <summary>Binds a control's property to a view model's property.</summary>
    public static class BindingExtensions
    {
        public static Binding OneWayBinding(this Control control, string propertyName, object dataSource, string dataMember)
        {
            return control.DataBindings.Add(propertyName, dataSource, dataMember, true, DataSourceUpdateMode.Never);
        }

        public static Binding TwoWayBinding(this Control control, string propertyName, object dataSource, string dataMember)
        {
            return control.DataBindings.Add(propertyName, dataSource, dataMember, true, DataSourceUpdateMode.OnPropertyChanged);
        }
    }
}
