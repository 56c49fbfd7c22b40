/*
 * A result key whose Result entry holds any object, paired with the key fields of the record
 * passed in.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionResult : ActionResultKey
    {
        const string F_Result = "Result";

        public ActionResult() { }

        public ActionResult(RecordInfo info, object result) : base(info)
        {
            this.Result = result;
        }

        public object Result
        {
            get => this[F_Result];
            set => this[F_Result] = value;
        }
    }
}
