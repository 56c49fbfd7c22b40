/*
 * Holds one access-history entry: the accessed record's object type, kind, key values, two keys,
 * title and code prefix, and when it was accessed. It is marked Serializable so it can be stored
 * whole.
 */
using System;
namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class AccHisRedisStorage
    {
        public string HistoryID { get; set; }
        public string AccessType { get; set; }
        public Int32 ObjType { get; set; }
        public Int32 DocKind { get; set; }
        public string KeyValues { get; set; }
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public string Title { get; set; }
        public string BBCodePrefix { get; set; }
        public DateTime AccessDateTime { get; set; }
    }
}
