using System.Collections.Generic;

namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// 包裹维度ViewModel。
    /// </summary>
    public class PackageViewModel : BaseViewModel
    {
        /// <summary>
        /// 某个包裹下的所有单号List
        /// </summary>
        public List<PrintListItemViewModel> PrintList { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageViewModel"/> class.
        /// </summary>
        public PackageViewModel()
        {
        }
    }
}
