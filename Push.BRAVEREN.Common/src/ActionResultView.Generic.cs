/*
 * A result key for a record plus a ViewInfo built from that record with the protection flag, view
 * rule and extension.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionResultView<TInfo> : ActionResultKey where TInfo : RecordInfo
    {
        const string F_Result = "Result";

        public ActionResultView() { }

        public ActionResultView(TInfo info, bool hasProtected, ViewRule rule,ViewExtend extend) : base(info)
        {
            Info = info;
            Result = new ViewInfo(info, hasProtected, rule,extend);
        }

        public ViewInfo Result
        {
            get => (ViewInfo)this[F_Result];
            set => this[F_Result] = value;
        }

        /// <summary>
        /// Info is a plain property, not a collection entry like Result.
        /// </summary>
        public TInfo Info { get; set; }
    }
}
