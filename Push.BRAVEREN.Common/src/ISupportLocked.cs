/*
 * Records a lock: its flag, the locking user's sign and name, an optional date and notes.
 */
using Push.Data;
using System;

namespace Push.BRAVEREN.Common
{
    public interface ISupportLocked
    {
        string Locked { get; set; }

        string LockUserSign { get; set; }

        string LockUserName { get; set; }

        DateTime? LockDate { get; set; }

        string LockNotes { get; set; }
    }
}
