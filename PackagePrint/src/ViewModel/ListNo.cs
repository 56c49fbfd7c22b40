/*
 * Plain JSON record for one entry of Data.ListNos: each string property is bound to a camelCase
 * JSON key through JsonProperty, and every getter and setter carries the PostSharp Log aspect so
 * accesses are traced. No validation or conversion happens.
 */
using Newtonsoft.Json;
using PostSharp.Patterns.Diagnostics;

namespace PackagePrint.ViewModel
{
    public class ListNo
    {
        /// <summary>
        /// Every field starts null and stays null when its key is missing from the JSON.
        /// </summary>
        private string unBagOrgCode;

        [JsonProperty(PropertyName = "unBagOrgCode")]
        public string UnBagOrgCode
        {
            [Log]
            get { return unBagOrgCode; }
            [Log]
            set { unBagOrgCode = value; }
        }

        private string unBagOrgName;

        [JsonProperty(PropertyName = "unBagOrgName")]
        public string UnBagOrgName
        {
            [Log]
            get { return unBagOrgName; }
            [Log]
            set { unBagOrgName = value; }
        }

        private string packageName;

        [JsonProperty(PropertyName = "packageName")]
        public string PackageName
        {
            [Log]
            get { return packageName; }
            [Log]
            set { packageName = value; }
        }

        private string waybillNo;

        [JsonProperty(PropertyName = "waybillNo")]
        public string WaybillNo
        {
            [Log]
            get { return waybillNo; }
            [Log]
            set { waybillNo = value; }
        }

        /// <summary>
        /// Stored as given; nothing here checks that keys are unique across entries.
        /// </summary>
        private string key;

        [JsonProperty(PropertyName = "key")]
        public string Key
        {
            [Log]
            get { return key; }
            [Log]
            set { key = value; }
        }

        private string recordId;

        [JsonProperty(PropertyName = "recordId")]
        public string RecordId
        {
            [Log]
            get { return recordId; }
            [Log]
            set { recordId = value; }
        }

        /// <summary>
        /// Held as raw text, so no date format is checked here; callers must parse it.
        /// </summary>
        private string expireDateTime;

        [JsonProperty(PropertyName = "expireDateTime")]
        public string ExpireDateTime
        {
            [Log]
            get { return expireDateTime; }
            [Log]
            set { expireDateTime = value; }
        }

        /// <summary>
        /// Parameterless constructor lets Newtonsoft.Json create the object before setting its
        /// properties.
        /// </summary>
        [Log]
        public ListNo()
        {
        }
    }
}
