/*
 * Holds a set of input values (three strings, a string array for a date range and two flags), each
 * exposed as a property that reads and writes its own private field with no validation or
 * conversion.
 */
using PostSharp.Patterns.Threading;
namespace ScanForWeighbridge
{
   public class inputDataModel_WeighbridgeList
    {
        /// <summary>
        /// 扫描编码
        /// </summary>
        public string input_ScanCode
        {
            get { return m_ScanCode; }
            set { m_ScanCode = value; }
        }

        /// <summary>
        /// 车牌
        /// </summary>
        public string input_CarLabel
        {
            get { return m_CarLabel; }
            set { m_CarLabel = value; }
        }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string input_LicensePlateNumber
        {
            get { return m_LicensePlateNumber; }
            set { m_LicensePlateNumber = value; }
        }

        /// <summary>
        /// 日期范围：["2017-08-01"  "2017-08-07"]
        /// </summary>
        public string[] input_DateRange
        {
            // The getter returns the stored array itself, not a copy, so changing its elements
            // changes this model; nothing checks that it has two entries or that they parse as
            // dates.
            get { return m_DateRange; }
            set { m_DateRange = value; }
        }

        /// <summary>
        /// 是否需要体积
        /// </summary>
        public bool checked_NeedVolumn
        {
            get { return m_NeedVolumn; }
            set { m_NeedVolumn = value; }
        }

        /// <summary>
        /// 是否需要重量
        /// </summary>
        public bool checked_NeedWeight
        {
            get { return m_NeedWeight; }
            set { m_NeedWeight = value; }
        }
        /// <summary>
        /// Until set, the strings and date range stay null and both flags stay false.
        /// </summary>
        public inputDataModel_WeighbridgeList()
        { }

        #region private member
        private string m_ScanCode;
        private string m_CarLabel;
        private string m_LicensePlateNumber;
        private string[] m_DateRange;
        private bool m_NeedVolumn;
        private bool m_NeedWeight;

        #endregion
    }


}
