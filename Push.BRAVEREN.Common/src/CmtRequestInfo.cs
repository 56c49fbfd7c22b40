/*
 * Carries the fields of one comment request: the target record's object type, kind, key value and
 * up to four keys; like and favourite flags; release details; the comment line and its reply
 * target; images; and owner data. ReplyToLineNum is nullable, so a request with no reply target
 * leaves it null. LineNum is a plain int and defaults to 0.
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class CmtRequestInfo
    {
        public Int32 ObjType { get; set; }

        public Int32 DocKind { get; set; }

        public string BusName { get; set; }

        public string KeyValue { get; set; }

        public string Key { get; set; }

        public string Key2 { get; set; }

        public string Key3 { get; set; }

        public string Key4 { get; set; }

        public string IsLike { get; set; }

        public string IsFav { get; set; }

        public string ReleaseUserSign { get; set; }

        public string Type { get; set; }

        public string ReleaseKey { get; set; }

        public string StgGuid { get; set; }

        public Int32 LineNum { get; set; }

        public string ConHtml { get; set; }

        public Int32? ReplyToLineNum { get; set; }

        public string ReplyUserSign { get; set; }

        public string Images { get; set; }

        public string OpUserSign { get; set; }

        public string OwnerID { get; set; }

        public string CorpID { get; set; }

        public string IsRelease { get; set; }
    }
}
