/*
 * Adjusts the column types and sizes of a DbTable according to DcTable definitions kept in
 * DcStore. Apply is the entry DbModel.GetTable uses: a table with no DcTable of its name passes
 * through unchanged, otherwise each matching column is changed on the table As(null) returns.
 */
using System;
using Push.Core;
using Push.Data.Query;

namespace Push.Data.Mapping
{
    public static class DcManager
    {
        public static DcStore Store => AppConfig.Store.GetOrBuild<DcStore>();
        public static void Clear()
        {
            Store.Clear();
        }

        public static void Init(params DcTable[] listTables)
        {
            Store.Init(listTables);
        }

        public static DcTable GetTable(string tableName)
        {
            return Store.GetTable(tableName);
        }

        public static bool HasTable(string tableName)
        {
            return Store.HasTable(tableName);
        }

        public static DbTable Apply(DbTable dbTable)
        {
            if (!HasTable(dbTable.Name)) return dbTable;
            var dcTable = GetTable(dbTable.Name);
            // Changes are made on the result of As(null), not on dbTable itself.
            var clonTab = (DbTable)dbTable.As(null);
            foreach (DcColumn dcColumn in dcTable.Columns)
            {
                // DcColumns naming a column the table lacks are ignored.
                if (clonTab.Contains(dcColumn.Name))
                {
                    DbColumn col = clonTab[dcColumn.Name];
                    // Size is compared only for the character and binary types UseSize lists; a
                    // column whose current type, or size where compared, differs from the Old
                    // values is left as is.
                    if (col.Type == dcColumn.OldType &&
                        (!UseSize(col.Type) || (UseSize(col.Type) && col.Size == dcColumn.OldSize)))
                    {
                        DType dType = dcColumn.UseType ? dcColumn.NewType : col.Type;
                        // Example: NVarChar(50) with OldType NVarChar, OldSize 50, UseSize and
                        // NewSize 100 becomes NVarChar(100); VarChar(20) with UseType and NewType
                        // Int32 becomes Int32 with size 4, because GetSize ignores the length for
                        // fixed-size types.
                        int length = GetSize(dType, dcColumn.UseSize ? dcColumn.NewSize : dcColumn.OldSize);
                        col.Change(dType, length);
                    }
                }
            }

            return clonTab;
        }

        private static bool UseSize(DType dType)
        {
            return dType == DType.NChar || dType == DType.NVarChar || dType == DType.VarChar ||
                   dType == DType.VarBinary || dType == DType.Char;
        }

        private static int GetSize(DType dType, int length)
        {
            // Fixed-size types return a set size whatever length is passed; every other type keeps
            // the given length.
            switch (dType)
            {
                case DType.Int32:
                    return 4;
                case DType.Byte:
                    return 1;
                case DType.Int16:
                    return 2;
                case DType.Int64:
                    return 8;
                case DType.Date:
                    return 30;
                case DType.DateTime:
                    return 30;
                case DType.DateTimeOffset:
                    return 30;
                case DType.Decimal:
                    return 16;
                case DType.Text:
                    return Int32.MaxValue;
                case DType.NText:
                    return Int32.MaxValue - 1;
                case DType.Image:
                    return Int32.MaxValue;
                default:
                    return length;
            }
        }
    }
}
