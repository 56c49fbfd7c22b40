/*
 * A result key built from a record that also keeps that same record as its typed Result entry.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionResult<TInfo> : ActionResultKey where TInfo : RecordInfo
    {
        const string F_Result = "Result";

        public ActionResult() { }

        public ActionResult(TInfo info) : base(info)
        {
            // The key fields and Result describe the same record.
            this.Result = info;
        }

        public TInfo Result
        {
            get => (TInfo)this[F_Result];
            set => this[F_Result] = value;
        }
    }
}
