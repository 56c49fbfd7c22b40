/*
 * Produces identifiers as 32-digit hex GUID strings with no hyphens.
 */
using System;

namespace Push.BRAVEREN.Common
{
    public class DocHelper
    {
        public static string NewUID()
        {
            return Guid.NewGuid().ToString("N");
        }

    }
}
