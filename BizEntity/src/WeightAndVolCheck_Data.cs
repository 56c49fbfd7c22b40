/*
 * Value-type record of text fields: a data type, plus weight, length, width and height, each as a
 * standard, measured and error string.
 */
namespace BizEntity
{
    public struct WeightAndVolCheck_Data
    {
        public string DataType;

        public string StdWeight;

        //磅秤称重重量
        public string Weight;

        public string ErrWeight;
        
        public string StdLength;

        public string StdWidth;

        public string StdHeight;

        /// <summary>
        /// Measured dimensions, one per axis, paired with the Std fields above.
        /// </summary>
        public string Length;

        public string Width;

        public string Height;

        public string ErrLength;

        public string ErrWidth;

        public string ErrHeight;
    }
}
