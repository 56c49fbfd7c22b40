/*
 * Root object for JSON deserialization, holding the array of ListNo entries under the listNos key.
 */
using Newtonsoft.Json;
using PostSharp.Patterns.Diagnostics;

namespace PackagePrint.ViewModel
{
    public class Data
    {
        /// <summary>
        /// Null until set, and stays null when the JSON has no listNos key.
        /// </summary>
        private ListNo[] listNos;

        [JsonProperty(PropertyName = "listNos")]
        public ListNo[] ListNos
        {
            [Log]
            get { return listNos; }
            [Log]
            set { listNos = value; }
        }

        [Log]
        public Data()
        {
        }
    }
}
