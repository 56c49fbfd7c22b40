using System;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// The current date and time in the form the *Date (date part) and *Time (int HHmmss, DataType.Int_Time) columns store them.
    /// </summary>
    public static class Helper
    {
        public static DateTime NowDate => DateTime.Today;

        public static int NowTime => int.Parse(DateTime.Now.ToString("HHmmss"));
    }
}
