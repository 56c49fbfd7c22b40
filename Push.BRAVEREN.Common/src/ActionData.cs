/*
 * Extends ActionKey with a typed record and load details, both kept as entries of the inherited
 * key/value collection under fixed names.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionData<TInfo> : ActionKey where TInfo : RecordInfo
    {
        const string F_Data = "Data";
        const string F_Details = "Details";

        public TInfo Data
        {
            get => (TInfo)this[F_Data];
            set => this[F_Data] = value;
        }

        public LoadDetails Details
        {
            // A null entry reads back as LoadDetails.Null instead of null.
            get => this[F_Details] is null ? LoadDetails.Null : (LoadDetails)this[F_Details];
            set => this[F_Details] = value;
        }
    }
}
