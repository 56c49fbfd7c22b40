/*
 * Action parameters extended with a target record's primary key and a timestamp, both kept as
 * collection entries.
 */
using System;
using Push.Data;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionKey : ActionParams, IByFields
    {
        const string F_Key = "Key";
        const string F_TimeStamp = "TimeStamp";

        public PrimaryKey Key
        {
            get => (PrimaryKey)this[F_Key];
            set => this[F_Key] = value;
        }

        public string TimeStamp
        {
            get => (string)this[F_TimeStamp];
            set => this[F_TimeStamp] = value;
        }

        /// <summary>
        /// ToGet gives ByKey.Build these parameters along with the key, while ToCUD passes the key
        /// alone.
        /// </summary>
        public ByKey ToGet() => ByKey.Build(this, this.Key);
        public ByKey ToCUD() => ByKey.Build(this.Key);

        /// <summary>
        /// Tests whether the entry is present, not what its value is.
        /// </summary>
        public bool HasTimeStamp() => this.IndexOf(F_TimeStamp)!=-1;
    }
}
