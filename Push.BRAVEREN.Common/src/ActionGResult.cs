/*
 * Wraps one untyped result object as the "Result" entry of a key/value collection; the
 * parameterless constructor leaves that entry unset.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionGResult : KeyValueCollection
    {
        public ActionGResult() { }
        public ActionGResult(object result) => this.Result = result;
        const string F_Result = "Result";

        public object Result
        {
            get => this[F_Result];
            set => this[F_Result] = value;
        }
    }
}
