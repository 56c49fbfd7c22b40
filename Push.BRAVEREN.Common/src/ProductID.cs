namespace Push.BRAVEREN.Common
{
    public class ProductID
    {
        /// <summary>
        /// The product IDs are plain strings, and BRAVEREN_Group is its own value, not a prefix match
        /// of BRAVEREN.
        /// </summary>
        public const string BRAVEREN = "BRAVEREN";
        public const string BRAVEREN_Group = "BRAVEREN_Group";
        public const string AIO75 = "AIO75";
    }
}
