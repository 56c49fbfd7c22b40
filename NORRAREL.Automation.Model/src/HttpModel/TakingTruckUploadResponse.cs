/*
 * Reply to a truck taking upload, with feedback, trace, mty, message, response code and server
 * time; opRecord is typed object, so any JSON shape fits.
 */
using Newtonsoft.Json;
using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class TakingTruckUploadResponse
    {
        public string feedback { get; set; }
        public string trace { get; set; }
        public string mty { get; set; }
        public object opRecord { get; set; }
        public string resMessage { get; set; }
        [JsonProperty("serverTime")]
        public Int64 serverTime { get; set; }
        public string respcode { get; set; }
    }
}
