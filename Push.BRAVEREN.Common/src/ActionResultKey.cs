/*
 * Describes an action's outcome by the affected record's key, key title, display title and, when
 * available, timestamp, all held as collection entries.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionResultKey : KeyValueCollection
    {
        const string F_Key = "Key";
        const string F_KeyTitle = "KeyTitle";
        const string F_TimeStamp = "TimeStamp";
        const string F_Title = "Title";
        const string F_IsActionResultKey = "IsActionResultKey";

        /// <summary>
        /// Sets no entries; the info constructor chains here before filling them.
        /// </summary>
        public ActionResultKey() { }

        public ActionResultKey(RecordInfo info) : this()
        {
            // Set even when info is null, so a key built that way is flagged although its other
            // entries stay unset.
            this.IsActionResultKey = true;

            if (!(info is null))
            {
                this.Key = info.PrimaryKey;
                this.KeyTitle = info.KeyTitle;
                // Title is the record's ToString text.
                this.Title = info.ToString();

                // Only records implementing ITimeStamp get a TimeStamp entry, stored as the
                // timestamp's string form.
                if (info is ITimeStamp ts)
                {
                    this.TimeStamp = ts.TimeStamp.ToString();
                }
            }
        }

        public PrimaryKey Key
        {
            get => (PrimaryKey)this[F_Key];
            set => this[F_Key] = value;
        }

        public string KeyTitle
        {
            get => (string)this[F_KeyTitle];
            set => this[F_KeyTitle] = value;
        }

        public string TimeStamp
        {
            get => (string)this[F_TimeStamp];
            set => this[F_TimeStamp] = value;
        }

        public string Title
        {
            get => (string)this[F_Title];
            set => this[F_Title] = value;
        }

        public bool IsActionResultKey
        {
            get => (bool)this[F_IsActionResultKey];
            set => this[F_IsActionResultKey] = value;
        }
    }
}
