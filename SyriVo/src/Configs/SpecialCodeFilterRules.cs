/*
 * Holds one string rule setting, MerchantCodeRule, and raises PropertyChanged with that name on
 * every assignment. The rule text is stored as given, unparsed and unchecked, and reads null until
 * first set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class SpecialCodeFilterRules : INotifyPropertyChanged
    {
        private string merchantCodeRule;
        

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public string MerchantCodeRule
        {
            get { return merchantCodeRule; }
            set
            {
                merchantCodeRule = value;
                RaisePropertyChanged();
            }
        }
    }
}
