namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Fixed values for request fields: Int* for int fields, Num* for the same numbers as text.
    /// </summary>
    public static class ConstCode
    {
        public const int IntZero = 0;
        public const int IntOne = 1;
        public const string NumZero = "0";
        public const string NumOne = "1";
        public const string Num000 = "000";
        public const string Num310131 = "310131";
    }
}
