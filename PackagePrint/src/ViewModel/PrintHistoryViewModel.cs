/*
 * Print history view model with no state of its own beyond what BaseViewModel provides.
 */
using PostSharp.Patterns.Diagnostics;
using common;

namespace PackagePrint.ViewModel
{
    public class PrintHistoryViewModel : BaseViewModel
    {
        [IncludeExcludeLog(IsIncluded = false)]
        public PrintHistoryViewModel()
        {

        }
    }
}
