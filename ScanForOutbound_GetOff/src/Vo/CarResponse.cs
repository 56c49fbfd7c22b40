/*
 * Maps a car record from JSON onto seven properties through Newtonsoft attributes: source
 * organisation code and name, line code and name, car number and its extension, and tare weight.
 */
namespace ScanForOutbound_GetOff.Vo
{
    public class CarResponse
    {
        /// <summary>
        /// Each string backing field starts as an empty string, so a key absent from the JSON reads
        /// back as "" rather than null, though an explicit JSON null still passes through the
        /// setter.
        /// </summary>
        private string SourceOrgCodeValue = "";
        /// <summary>
        /// The attribute binds the camelCase JSON key to the public property, so the private field
        /// is not serialized.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sourceOrgCode")]
        public string SourceOrgCode
        {
            get { return this.SourceOrgCodeValue; }
            set { this.SourceOrgCodeValue = value; }
        }

        private string SourceOrgCodeNameValue = "";
        [Newtonsoft.Json.JsonProperty("sourceOrgCodeName")]
        public string SourceOrgCodeName
        {
            get { return this.SourceOrgCodeNameValue; }
            set { this.SourceOrgCodeNameValue = value; }
        }
        private string LineCodeValue = "";
        [Newtonsoft.Json.JsonProperty("lineCode")]
        public string LineCode
        {
            get { return this.LineCodeValue; }
            set { this.LineCodeValue = value; }
        }

        private string LineNameValue = "";
        [Newtonsoft.Json.JsonProperty("lineName")]
        public string LineName
        {
            get { return this.LineNameValue; }
            set { this.LineNameValue = value; }
        }

        private string CarNumberValue = "";
        [Newtonsoft.Json.JsonProperty("carNumber")]
        public string CarNumber
        {
            get { return this.CarNumberValue; }
            set { this.CarNumberValue = value; }
        }

        private string CarNumberExtendValue = "";
        [Newtonsoft.Json.JsonProperty("carNumberExtend")]
        public string CarNumberExtend
        {
            get { return this.CarNumberExtendValue; }
            set { this.CarNumberExtendValue = value; }
        }

        /// <summary>
        /// Stays 0.0 when tareWeight is absent, which reads the same as a reported zero weight.
        /// </summary>
        private double TareWeightValue = 0.0;
        [Newtonsoft.Json.JsonProperty("tareWeight")]
        public double TareWeight
        {
            get { return this.TareWeightValue; }
            set { this.TareWeightValue = value; }
        }
    }
}
