/*
 * Holds one named parameter with its description, VType and value as settable properties.
 */
using Push.Data;

namespace Push.Export
{
    public class DoExportParamInfo
    {
        public string ParamName { get; set; }
        public string ParamDesc { get; set; }
        public VType ParamVType { get; set; }
        public string ParamValue { get; set; }
    }
}
