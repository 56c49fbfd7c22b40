using System;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// The current date and time in the form the *Date (date part) and *Time (DataType.Int_Time: hour * 100 + minute, as Variables.Time) columns store them.
    /// </summary>
    public static class Helper
    {
        public static DateTime NowDate => DateTime.Today;

        public static int NowTime => DateTime.Now.Hour * 100 + DateTime.Now.Minute;
    }
}
