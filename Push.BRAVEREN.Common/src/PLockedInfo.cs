/*
 * Lock request payload: the lock reason plus five free text fields, all strings and all null until
 * set.
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class PLockedInfo
    {
        public string LockNotes { get; set; }

        public string ExTxt1 { get; set; }

        public string ExTxt2 { get; set; }

        public string ExTxt3 { get; set; }

        public string ExTxt4 { get; set; }

        public string ExTxt5 { get; set; }
    }
}
