/*
 * Keeps per-operation tallies of database work (transactions, queries, connections, commands, bulk
 * copies, inserts, updates, deletes, non-queries) in a static synchronized Hashtable. Each counter
 * is stored under a key built from the current managed thread id, the current task id and the
 * counter name. A value read back therefore reflects only work done on the same thread and task.
 * Every Inc_ method goes through Increase, which records nothing unless the application
 * environment is Development, and every property goes through GetCount, which returns 0 for a key
 * never written.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using Push.Core;

namespace Push.Data
{
    public class DbCounter
    {
        /// <summary>
        /// Guards the read-add-write in Increase; the synchronized Hashtable makes single calls
        /// thread-safe but not the combined update.
        /// </summary>
        static object lockObj;
        static Hashtable hashCounts;

        static DbCounter()
        {
            lockObj = new object();
            hashCounts = Hashtable.Synchronized(new Hashtable());
        }
        /// <summary>
        /// Task.CurrentId is null outside a task, so it falls back to 0: on managed thread 7 with
        /// no task, counter "Insert" becomes "7.0.Insert".
        /// </summary>
        private static string CalcHashKey(string counterId)
        {
            return $"{Thread.CurrentThread.ManagedThreadId}.{Task.CurrentId ?? 0}.{counterId}";
        }
        /// <summary>
        /// Reads without taking lockObj and without the Development check, so outside Development
        /// every counter reads as 0.
        /// </summary>
        private static long GetCount(string counterId)
        {
            var hashKey = CalcHashKey(counterId);
            if (hashCounts.Contains(hashKey))
            {
                return (long)hashCounts[hashKey];
            }
            return 0;

        }
        private static void Increase(string counterId, long count)
        {
            var appEnv = AppConfig.Environment;
            // Returning here means nothing is ever stored outside Development, so the table stays
            // empty in other environments.
            if (!appEnv.Development)
                return;

            long newValue = count;
            var hashKey = CalcHashKey(counterId);

            //  多线程，元素提前删除后
            //  双重锁定
            //
            if (hashCounts.Contains(hashKey))
            {
                // The key was already present, so the add happens under lockObj and two callers on
                // the same key cannot lose an increment between the read and the write.
                lock (lockObj)
                {
                    newValue += (long)hashCounts[hashKey];
                    hashCounts[hashKey] = newValue;
                }
            }
            else
            {
                // Double-checked: another caller may add the key between the unlocked check and
                // this lock, so Contains is repeated inside the lock before choosing Add, since
                // Hashtable.Add throws on a duplicate key.
                lock (lockObj)
                {
                    if (hashCounts.Contains(hashKey))
                    {
                        // Example: with "7.0.Update" at 3, Inc_Update(2) stores 5; a first call
                        // with count 2 adds the key with 2.
                        newValue += (long)hashCounts[hashKey];
                        hashCounts[hashKey] = newValue;
                    }
                    else
                        hashCounts.Add(hashKey, newValue);
                }
            }

        }


        //
        //  Transaction
        //
        

        private const string COUNT_Transaction = "Transaction";
        public static long Transaction
        {
            get
            {
                return GetCount(COUNT_Transaction);
            }
        }
        public static void Inc_Transaction()
        {
            Increase(COUNT_Transaction, 1);
        }


        private const string COUNT_TransQuery = "TransQuery";
        public static long TransQuery
        {
            get
            {
                return GetCount(COUNT_TransQuery);
            }
        }
        public static void Inc_TransQuery()
        {
            Increase(COUNT_TransQuery, 1);
        }

        //
        //  
        //  Connection
        //
        //

        static string COUNT_Connection = $"Connection";
        public static long Connection
        {
            get
            {
                return GetCount(COUNT_Connection);
            }
        }
        public static void Inc_Connection()
        {
            Increase(COUNT_Connection, 1);
        }

        //
        //  Command
        //
        static string COUNT_Command = $"Command";
        public static long Command
        {
            get
            {
                return GetCount(COUNT_Command);
            }
        }
        public static void Inc_Command()
        {
            Increase(COUNT_Command, 1);
        }

        //
        //  BulkCopy
        //
        static string COUNT_BulkCopy = $"BulkCopy";
        public static long BulkCopy
        {
            get
            {
                return GetCount(COUNT_BulkCopy);
            }
        }
        public static void Inc_BulkCopy()
        {
            Increase(COUNT_BulkCopy, 1);
        }

        //
        //  Insert
        //
        static string COUNT_Insert = $"Insert";
        public static long Insert
        {
            get
            {
                return GetCount(COUNT_Insert);
            }
        }
        public static void Inc_Insert()
        {
            Increase(COUNT_Insert, 1);
        }
        /// <summary>
        /// Adds an arbitrary amount in one step; a negative count lowers the tally because Increase
        /// only adds it.
        /// </summary>
        public static void Inc_Insert(long count)
        {
            Increase(COUNT_Insert, count);
        }

        //
        //  Update
        //
        static string COUNT_Update = $"Update";
        public static long Update
        {
            get
            {
                return GetCount(COUNT_Update);
            }
        }
        public static void Inc_Update()
        {
            Increase(COUNT_Update, 1);
        }
        public static void Inc_Update(long count)
        {
            Increase(COUNT_Update, count);
        }

        //  
        //  Delete
        //  
        static string COUNT_Delete = $"Delete";
        public static long Delete
        {
            get
            {
                return GetCount(COUNT_Delete);
            }
        }
        public static void Inc_Delete()
        {
            Increase(COUNT_Delete, 1);
        }
        public static void Inc_Delete(long count)
        {
            Increase(COUNT_Delete, count);
        }

        //
        //  UnsafeNonQuery
        // 
        static string COUNT_UnsafeNonQuery = $"UnsafeNonQuery";
        public static long UnsafeNonQuery
        {
            get
            {
                return GetCount(COUNT_UnsafeNonQuery);
            }
        }
        public static void Inc_UnsafeNonQuery()
        {
            Increase(COUNT_UnsafeNonQuery, 1);
        }
        public static void Inc_UnsafeNonQuery(long count)
        {
            Increase(COUNT_UnsafeNonQuery, count);
        }

    }
}
