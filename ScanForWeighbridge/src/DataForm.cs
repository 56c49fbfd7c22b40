/*
 * Holds one record as nine string properties, each with a public getter and setter and no
 * validation or conversion.
 */
namespace ScanForWeighbridge
{
    public class DataForm
    {
        public string carNumber { get; set; }
        /// <summary>
        /// Weight and date are kept as text, so any parsing into numbers or dates must happen in
        /// the code that reads them.
        /// </summary>
        public string tareWeight { get; set; }
        public string weighDate { get; set; }
        public string carSign { get; set; }
        public string carType { get; set; }
        public string opOrgName { get; set; }
        public string opUserName { get; set; }
        public string status { get; set; }
        public string memo { get; set; }
    }
}
