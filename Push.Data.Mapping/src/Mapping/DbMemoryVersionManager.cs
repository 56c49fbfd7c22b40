/*
 * Keeps an in-memory counter per table name that callers raise when a table's data changes and
 * read back as its version. Unknown tables read as 0, and Increase creates a missing entry
 * starting at the given count.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    public class DbMemoryVersionManager : IDbVersionManager
    {
        private readonly SHashtable hashVersion;
        /// <summary>
        /// Static, so every instance shares this one lock even though each has its own hashtable.
        /// </summary>
        private static object lockObj = new object();
        
        public DbMemoryVersionManager()
        {
            hashVersion = new SHashtable();
        }
        
        public void InitTables(string[] listTables)
        {
            foreach (string tb in listTables)
            {
                // Resets each listed table to 0, overwriting any existing count.
                hashVersion[tb] = 0L;
            }
        }

        public long GetVersion(string tableName)
        {
            if (!hashVersion.Contains(tableName))
            {
                return 0L;
            }
            return (long)hashVersion[tableName];
        }

        public void Increase(string tableName, long count)
        {
            // Example: a stored 5 with count 3 becomes 8; an unknown table is stored as 3.
            long iVal = count;
            if (hashVersion.Contains(tableName))
            {
                lock (lockObj)
                {
                    iVal += (long)hashVersion[tableName];
                    hashVersion[tableName] = iVal;
                }
            }
            else
            {
                lock (lockObj)
                {
                    // Checked again under the lock so that two callers adding the same new table
                    // do not both reach Add.
                    if (hashVersion.Contains(tableName))
                    {
                        iVal += (long)hashVersion[tableName];
                        hashVersion[tableName] = iVal;
                    }
                    else
                        hashVersion.Add(tableName, iVal);
                }
            }
        }

        public void Increase(Dictionary<string, long> hashVals)
        {
            if (hashVals.IsNotEmpty())
            {
                foreach (KeyValuePair<string, long> kv in hashVals)
                {
                    Increase(kv.Key, kv.Value);
                }
            }
        }
    }
}
