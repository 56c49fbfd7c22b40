/*
 * Holds one weighbridge tare entry as plain strings: scan code, plate number, previous and current
 * tare, weigh date, car flag and car type. Each property reads and writes its private field
 * directly, with no checks, so null or empty values stay as assigned.
 */
using PostSharp.Patterns.Model;

namespace ScanForWeighbridge
{
    public class inputDataModel_WeighbridgeTare
    {
        //扫描码
        private string scanCode;
        public string input_ScanCode { get => scanCode; set => scanCode = value; }

        //车牌号
        private string licensePlateNumber;
        public string input_LicensePlateNumber { get => licensePlateNumber; set => licensePlateNumber = value; }

        // 原皮重
        private string oldTareWeight;
        /// <summary>
        /// The previous tare stays text, and nothing here parses it as a number.
        /// </summary>
        public string input_OldTareWeight { get => oldTareWeight; set => oldTareWeight = value; }

        // 称重日期
        private string weightDate;
        public string input_WeightDate { get => weightDate; set => weightDate = value; }

        // 上车标识
        private string carSign;
        public string input_CarSign { get => carSign; set => carSign = value; }

        // 车辆类别
        private string carType;
        public string input_CarType { get => carType; set => carType = value; }

        // 本次皮重
        private string tareWeight;
        /// <summary>
        /// The current tare is also stored as text, and this class never compares it with the
        /// previous tare.
        /// </summary>
        public string input_TareWeight { get => tareWeight; set => tareWeight = value; }
    }
}
