/*
 * Central lookup for table definitions. InitTables registers each concrete DbTable subclass by its
 * short type name, wrapped in a DelayObject; GetTable resolves a name against those, then against
 * custom tables in DbCustManager, then as a "BAK_" copy of any resolvable table, and passes
 * registered tables through DcManager.Apply. The other members forward custom tables and unique
 * indexes to their managers and table versions to the IDbVersionManager from AppRoot.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    public static class DbModel
    {
        static DbModel()
        {
            // Set in the static constructor so the lock and the registry exist before any member
            // runs.
            lockObj = new object();
            hashTables = new SHashtable<DelayObject>();
        }

        private static object lockObj;
        /// <summary>
        /// Keyed by Type.Name, without the namespace.
        /// </summary>
        private static SHashtable<DelayObject> hashTables;

        #region 初始化DbTable

        public static void ClearTables()
        {
            lock (lockObj)
            {
                hashTables.Clear();
            }
        }

        public static void InitTables(System.Reflection.Assembly assembly)
        {
            // Every type in the assembly is offered; InitTables keeps only concrete DbTable
            // subclasses.
            InitTables(assembly.GetTypes());
        }
        /// <summary>
        /// User必须调用Init函数, 进行Table初始化; 或者在调用DbModel.GetTable前, 未初始化, 会返回NoTable异常
        /// </summary>
        /// <param name="listTypes"></param>
        public static void InitTables(params Type[] listTypes)
        {
            lock (lockObj)
            {
                if (listTypes.IsNotEmpty())
                {
                    Type tbType = typeof(DbTable);
                    foreach (Type t in listTypes)
                    {
                        if (t.IsSubclassOf(tbType) && t.IsClass && !t.IsAbstract)
                        {
                            // Two table classes with the same short name in different namespaces
                            // collide here.
                            if (hashTables.Contains(t.Name)) Throw.Repeat(t.Name);
                            hashTables.Add(t.Name, new DelayObject(t));
                        }
                    }
                }
            }
        }

        #endregion

        #region 管理Cust表

        /// <summary>
        /// 清除处理 
        /// </summary>
        public static void ClearCustTables()
        {
            DbCustManager.ClearTables();
        }

        /// <summary>
        /// 初始化Cust 表; User必须调用Init函数
        /// </summary>
        /// <param name="listTables"></param>
        public static void InitCustTables(params DbCustTable[] listTables)
        {
            DbCustManager.InitTables(listTables);
        }

        #endregion

        #region 管理UniqueIndex表

        //清除UniqueIndex表数据
        public static void ClearUniqueIndexes()
        {
            DbUniqueIndexManager.Clear();
        }

        //初始化如何添加唯一性表定义
        public static void InitUniqueIndexes(params DbUniqueIndex[] listIndexes)
        {
            DbUniqueIndexManager.Init(listIndexes);
        }

        //获取唯一性表定义
        public static DbUniqueIndex GetUniqueIndex(string tableName, string indexName)
        {
            return DbUniqueIndexManager.GetIndex(tableName, indexName);
        }

        #endregion

        public static DbTable GetTable(Type tbType)
        {
            return GetTable(tbType.Name);
        }

        /// <summary>
        /// 获取DbTable; 逻辑看是否是本地静态表, 是否是CustTable, 最后是不是BakTable; 
        /// 返回的数据可能需要根据DC扩展属性进行变化
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static DbTable GetTable(string tableName)
        {
            // The first check runs outside the lock and the second inside it; if ClearTables runs
            // in between, delayObj stays null and the call ends in the WarnException below.
            if (hashTables.Contains(tableName))
            {
                DelayObject delayObj = null;
                lock (lockObj)
                {
                    if (hashTables.Contains(tableName))
                    {
                        delayObj = hashTables[tableName];
                    }
                }

                if (delayObj != null)
                {
                    // DcManager.Apply returns the registered table itself when no DcTable has its
                    // name, otherwise the result of As(null) with its matching columns changed.
                    var tbOrig = delayObj.GetSingleton() as DbTable;
                    return DcManager.Apply(tbOrig);
                }
            }
            else
            {
                // Custom tables are returned as stored, without DcManager.Apply.
                if (DbCustManager.HasTable(tableName))
                {
                    return DbCustManager.GetTable(tableName);
                }

                if (IsBakTable(tableName))
                {
                    // Example: "bak_Order" resolves "Order" (through Apply when it is registered)
                    // and returns a new DbBakTable named "BAK_Order" holding its keys and columns,
                    // built afresh on every call. "BAK_BAK_Order" recurses and copies "BAK_Order";
                    // an unresolvable original raises the WarnException for that original name.
                    DbTable orig = GetTable(GetOrigTable(tableName));
                    DbBakTable bak = new DbBakTable("BAK_" + orig.Name, orig.ConfigKey);
                    bak.CopyFrom(orig);
                    return bak;
                }
            }

            throw new WarnException(1030001, string.Format(R.G(103007001), tableName));
        }

        /// <summary>
        /// 是否有某个表设置
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>如果有则返回true, 否则返回false</returns>
        public static bool HasTable(string tableName)
        {
            bool bHas = hashTables.Contains(tableName) || DbCustManager.HasTable(tableName);
            // Mirrors GetTable's order without building anything; for a "BAK_" name it recurses on
            // the name after the four-character prefix.
            if (!bHas && IsBakTable(tableName))
            {
                bHas = HasTable(tableName.Substring(4));
            }

            return bHas;
        }

        /// <summary>
        /// 是否是一个复制的表的名称
        /// </summary>
        /// <param name="tableName">复制表的名称</param>
        /// <returns>如果是一个复制表的名称, 则返回true, 否则返回false</returns>
        public static bool IsBakTable(string tableName)
        {
            // The prefix match ignores case under the current culture, so "bak_" and "Bak_" count
            // too.
            return tableName.IsNotEmpty() &&
                   tableName.StartsWith("BAK_", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// 返回一个复制的表的名称的原始表名称
        /// </summary>
        /// <param name="bakTable">复制的表名称</param>
        /// <returns></returns>
        public static string GetOrigTable(string bakTable)
        {
            if (bakTable.IsNotEmpty() && IsBakTable(bakTable))
            {
                // Drops the four characters of "BAK_"; names without the prefix come back
                // unchanged.
                return bakTable.Substring(4);
            }

            return bakTable;
        }

        /// <summary>
        /// Resolved through AppRoot.Get on each access.
        /// </summary>
        public static IDbVersionManager VersionManager => AppRoot.Get<IDbVersionManager>();


        public static long GetVersion(string tableName)
        {
            return VersionManager.GetVersion(tableName);
        }

        public static void IncreaseVersion(string tableName, long count)
        {
            VersionManager.Increase(tableName, count);
        }

        public static void IncreaseVersion(Dictionary<string, long> hashVals)
        {
            VersionManager.Increase(hashVals);
        }


        public static string CalculateVersion(string dependTables)
        {
            if (!dependTables.IsEmpty())
            {
                var listVersions = new List<string>();
                // Example: with DbMemoryVersionManager, "A,B" where A is at version 3 and B is
                // unknown gives "3,0", one entry per name in the order listed.
                var tbs = dependTables.SplitBy(",", ";", " ");
                foreach (var tb in tbs)
                {
                    listVersions.Add(GetVersion(tb).ToString());
                }

                return string.Join(",", listVersions.ToArray());
            }

            // Empty input yields an empty string.
            return string.Empty;
        }
    }
}
