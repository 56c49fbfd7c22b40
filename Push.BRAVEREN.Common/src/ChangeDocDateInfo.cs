/*
 * Carries a document date change: the original number and date, the new date, optional original
 * and new pay dates, and two recalculation flags that start as "N".
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ChangeDocDateInfo
    {
        public string OrigAbsID { get; set; }
        public DateTime OrigDocDate { get; set; }
        public DateTime NewDocDate { get; set; }
        public string RecalcPayDate { get; set; } = "N";
        public DateTime? OrigPayDate { get; set; }
        public DateTime? PayDate { get; set; }
        public string RecalcExRate { get; set; } = "N";
    }
}
