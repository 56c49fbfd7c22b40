/*
 * Carries one consumables report as a JSON payload through Newtonsoft.Json, pairing power-on and
 * power-off readings of solution and ink with arrays of change records and the fields that
 * identify the printer. The attributes fix the camelCase key names whatever serializer naming
 * settings are in use.
 */
namespace WifiJet.Service
{
    public class ConsumablesReq
    {
        /// <summary>
        /// These are plain longs, so a missing key leaves them at 0 after deserialization and zero
        /// cannot be told from absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("powerOnTime")]
        public long PowerOnTime { get; set; }

        [Newtonsoft.Json.JsonProperty("powerOffTime")]
        public long PowerOffTime { get; set; }

        /// <summary>
        /// Remaining levels are held as strings, so no numeric parsing or range check happens here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("powerOnSolutionLeft")]
        public string PowerOnSolutionLeft { get; set; }

        [Newtonsoft.Json.JsonProperty("powerOffSolutionLeft")]
        public string PowerOffSolutionLeft { get; set; }

        [Newtonsoft.Json.JsonProperty("powerOnInkLeft")]
        public string PowerOnInkLeft { get; set; }

        [Newtonsoft.Json.JsonProperty("powerOffInkLeft")]
        public string PowerOffInkLeft { get; set; }

        /// <summary>
        /// When these keys are absent the arrays stay null rather than empty, so callers must check
        /// for null before iterating.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("changeSolution")]
        public ChangeItem[] ChangeSolution { get; set; }

        [Newtonsoft.Json.JsonProperty("changeInk")]
        public ChangeItem[] ChangeInk { get; set; }

        [Newtonsoft.Json.JsonProperty("compMac")]
        public string CompMac { get; set; }

        [Newtonsoft.Json.JsonProperty("serialNo")]
        public string SerialNo { get; set; }

        [Newtonsoft.Json.JsonProperty("brand")]
        public string Brand { get; set; }

        [Newtonsoft.Json.JsonProperty("ip")]
        public string Ip { get; set; }

        [Newtonsoft.Json.JsonProperty("modelNo")]
        public string ModelNo { get; set; }

    }
}
