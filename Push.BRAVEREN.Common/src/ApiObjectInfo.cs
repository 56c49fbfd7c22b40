/*
 * Plain settable description of an API object: type number, name, key names, main and detail table
 * names, and a BBCodePrefix.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public class ApiObjectInfo
    {
        public int ObjType { get; set; }
        public string ObjName { get; set; }
        public string[] KeyNames { get; set; }
        public string TableName { get; set; }
        public string[] DetailTableNames { get; set;}
        public string BBCodePrefix { get; set; }
    }
}
