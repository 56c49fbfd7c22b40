/*
 * Holds the two counts and the message text a printing dialog shows, with each setter routed
 * through SetValue from the base view model.
 */
using System.Windows.Forms;
using BigBagPrintManager.Utils;

namespace BigBagPrintManager.ViewModel
{
    public class PrintingDialogFormViewModel : BaseViewModel
    {
        private int prePrintCount;

        /// <summary>
        /// Assign through this property rather than the field so SetValue sees the change.
        /// </summary>
        public int PrePrintCount
        {
            get { return prePrintCount; }
            set => SetValue(ref prePrintCount, value);
        }

        private int printedCount;

        public int PrintedCount
        {
            get { return printedCount; }
            set => SetValue(ref printedCount, value);
        }

        private string info;

        public string Info
        {
            get { return info; }
            set => SetValue(ref info, value);
        }

        /// <summary>
        /// Leaves both counts at zero and Info null until they are set.
        /// </summary>
        public PrintingDialogFormViewModel(){}
    }
}
