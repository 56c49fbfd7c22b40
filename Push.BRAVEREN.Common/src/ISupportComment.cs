/*
 * Holds a record's comment text with its count, commenting user sign and name, date, time and
 * timestamp; every member that is not a string is nullable.
 */
using Push.Data;
using System;

namespace Push.BRAVEREN.Common
{
    public interface ISupportComment
    {
        string Comment { get; set; }

        int? CmtCount { get; set; }

        string CmtUserSign { get; set; }

        string CmtUserName { get; set; }

        DateTime? CmtDate { get; set; }

        int? CmtTime { get; set; }

        long? CmtDateTimeStamp { get; set; }
    }
}
