/*
 * Holds the state of a printing dialog: a count waiting to print, a count already printed, and the
 * text of the waybill now printing. Each property setter writes its backing field through
 * BaseViewModel's SetValue.
 */
using PostSharp.Patterns.Diagnostics;

namespace PackagePrint.ViewModel
{
    public class PrintingDialogFormViewModel : BaseViewModel
    {
        /// <summary>
        /// Both counters start at zero until a caller assigns them through their properties.
        /// </summary>
        private int prePrintCount = 0;

        private int printedCount = 0;

        /// <summary>
        /// Stays null until Info is first set.
        /// </summary>
        private string info;

        /// <summary>
        /// 待打印
        /// </summary>
        public int PrePrintCount { get => prePrintCount; set => SetValue(ref prePrintCount, value); }

        /// <summary>
        /// 已打印
        /// </summary>
        public int PrintedCount { get => printedCount; set => SetValue(ref printedCount, value); }

        /// <summary>
        /// 当前打印的waybill
        /// </summary>
        public string Info { get => info; set => SetValue(ref info, value); }

        [IncludeExcludeLog(IsIncluded = false)]
        public PrintingDialogFormViewModel()
        {
        }
    }
}
