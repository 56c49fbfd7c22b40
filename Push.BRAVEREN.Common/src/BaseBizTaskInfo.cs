/*
 * Maps a task record onto RecordInfo, whose values live in the base class's name-indexed store.
 * Each Property-marked member reads and writes that store under the same column name and converts
 * the value on read. DocEntry, UniqueID and LineNum are key properties, so the three together
 * identify a row. The Tmp_ members are ordinary auto-properties with no Property mark and are not
 * kept in the indexed store.
 */
using System;
using Push.Data;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class BaseBizTaskInfo : RecordInfo
    {
        public BaseBizTaskInfo(RecordSchema schema) : base(schema) { }
        #region Property
        [KeyProperty]
        public int DocEntry { get { return this["DocEntry"].ToInt(); } set { this["DocEntry"] = value; } }
        [KeyProperty]
        public string UniqueID { get { return VHelper.ToString(this["UniqueID"]); } set { this["UniqueID"] = value; } }
        [KeyProperty]
        public int LineNum { get { return this["LineNum"].ToInt(); } set { this["LineNum"] = value; } }
        [Property]
        public string TaskType { get { return VHelper.ToString(this["TaskType"]); } set { this["TaskType"] = value; } }
        [Property]
        public string Args { get { return VHelper.ToString(this["Args"]); } set { this["Args"] = value; } }
        [Property]
        public DateTime? BuildDate { get { return this["BuildDate"].ToNDateTime(); } set { this["BuildDate"] = value; } }
        [Property]
        public DateTime? ExecDate { get { return this["ExecDate"].ToNDateTime(); } set { this["ExecDate"] = value; } }
        [Property]
        public int? ExecTime { get { return this["ExecTime"].ToNInt(); } set { this["ExecTime"] = value; } }
        [Property]
        public int? DueTime { get { return this["DueTime"].ToNInt(); } set { this["DueTime"] = value; } }
        [Property]
        public string ExecMsg { get { return VHelper.ToString(this["ExecMsg"]); } set { this["ExecMsg"] = value; } }
        [Property]
        public string ErrMsg { get { return VHelper.ToString(this["ErrMsg"]); } set { this["ErrMsg"] = value; } }
        [Property]
        public string Status { get { return VHelper.ToString(this["Status"]); } set { this["Status"] = value; } }
        #endregion
        #region Ext
        public int Tmp_ObjType { get; set; }
        public string Tmp_DispNum { get; set; }
        public object Tmp_Args { get; set; }
        #endregion
    }
}
