using MvvmExtension;

namespace BigBagPrintManager.ViewModel
{
    public abstract class BaseViewModel : BindingBase
    {
    }
}
