/*
 * Holds a flat set of true/false flags and text values as settable properties, with no logic or
 * checks of its own, so the code that fills or reads it gives them meaning.
 */
namespace ScanForGetOn
{
    public class InputDataModel
    {
        public bool checked_IsSumWeight { get; set; }

        public bool checked_IsOverTimeCar { get; set; }

        public bool checked_AutoCreateCarCode { get; set; }

        public bool checked_NeedWeight { get; set; }

        public string input_CarLabel { get; set; }

        public bool checked_CarCodelocked { get; set; }

        public string input_PacketCode { get; set; }

        public string input_PanelLine { get; set; }

        public string input_PanelLineName { get; set; }

        public string input_NextorgSelect { get; set; }

        public string input_NextWebPoint { get; set; }

        public string input_CarNumInfo { get; set; }

        public string input_RecvType { get; set; }

        public bool checked_RecvTypeLock { get; set; }

        /// <summary>
        /// Weights are kept as raw text, so any numeric use must parse them first and handle empty
        /// or malformed input.
        /// </summary>
        public string input_Weight { get; set; }

        public bool checked_IsCheckBagWeight { get; set; }

        public string input_TempWeight { get; set; }

        public string input_ScanCode { get; set; }

        /// <summary>
        /// Leaves every string null and every flag false until set.
        /// </summary>
        public InputDataModel()
        {
        }
    }
}
