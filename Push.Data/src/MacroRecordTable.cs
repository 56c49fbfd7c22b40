/*
 * Exposes a growing list of records as a macro table. Rows are added with AddInfo, read one at a
 * time through MacroRecordInfo wrappers, and summarised per field by Avg, Sum, Max and Min. Each
 * aggregate iterates a copy of the rows and skips nulls. Avg and Sum work in decimal, convert the
 * result back to the field's schema type, and return null instead of throwing when anything fails.
 */
using System;
using System.Collections.Generic;
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// RecordTable 类型的宏解释器（实现 IMacroTableReader 接口）
    /// </summary>
    public class MacroRecordTable : IMacroTableReader
    {
        /// <summary>
        /// Rows are kept in insertion order; the same record may be added more than once.
        /// </summary>
        private List<RecordInfo> array;

        /// <summary>
        /// 非泛型的构造函数
        /// </summary>
        /// <param name="tableId">表 ID，通常使用 T/T 形式，如 Waypoint/Emscon</param>
        public MacroRecordTable(string tableId, RecordSchema schema)
        {
            //赋值
            TableID = tableId;
            Schema = schema;

            //构建缓存的 Data 数组
            this.array = new List<RecordInfo>();
        }

        public string TableID
        {
            get;
            private set;
        }

        public RecordSchema Schema
        {
            get;
            private set;
        }

        public RecordInfo[] Array
        {
            get
            {
                // Returns a new array on each call, so the aggregates iterate a snapshot and
                // callers cannot change the stored list through it.
                return array.ToArray();
            }
        }

        #region 公有方法
        /// <summary>
        /// 向记录集添加一个 Info
        /// </summary>
        public void AddInfo(RecordInfo info)
        {
            // Null rows are refused, because each aggregate reads the field off every row.
            if (info == null) Throw.ArguNull("info");
            array.Add(info);
        }

        /// <summary>
        /// 是否可解释此字段
        /// </summary>
        public bool CanParse(string field)
        {
            // Checks the schema only, not whether any row holds a value for the field.
            return field.IsNotEmpty() && Schema != null && Schema.Exists(field);
        }
        #endregion

        #region IMacroTableReader 成员
        public int GetCount()
        {
            return array.Count;
        }

        public IMacroValueReader GetReader(int rowIndex)
        {
            // An out-of-range index gives null rather than an exception; each call builds a new
            // wrapper.
            if (rowIndex >= 0 && rowIndex < array.Count)
            {
                return new MacroRecordInfo(TableID, array[rowIndex]);
            }
            else
                return null;
        }

        public object Avg(string field)
        {
            if (GetCount() > 0)
            {
                try
                {
                    int notNull = 0;
                    decimal sumValue = 0M;
                    // Nulls are skipped and not counted, e.g. 2, null, 4 gives a sum of 6 over 2
                    // values and an average of 3, not 2.
                    Array.ForEach(info =>
                    {
                        object infoVal = info[field];
                        if (infoVal.IsNotNull())
                        {
                            notNull++;
                            sumValue += Convert.ToDecimal(infoVal);
                        }
                    });

                    // With no non-null values the method falls through to null; any exception from
                    // conversion or the schema lookup is caught and also yields null.
                    if (notNull > 0)
                    {
                        VType type = Schema[field].Type;
                        decimal avgValue = sumValue / notNull;
                        return VHelper.ToVal(type, avgValue);
                    }
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        public object Max(string field)
        {
            if (GetCount() > 0)
            {
                object maxValue = null;
                Array.ForEach(info =>
                {
                    object infoVal = info[field];

                    // Values that are null or not IComparable are ignored, and the first usable
                    // value seeds the maximum, e.g. 5, null, 9, 2 gives 9. A CompareTo exception
                    // is not caught here, unlike in Avg and Sum.
                    if (infoVal.IsNotNull() && infoVal is IComparable)
                    {
                        if (maxValue == null || (infoVal as IComparable).CompareTo(maxValue) > 0)
                            maxValue = infoVal;
                    }
                });
                return maxValue;
            }
            else
                return null;
        }

        public object Min(string field)
        {
            if (GetCount() > 0)
            {
                object minValue = null;
                Array.ForEach(info =>
                {
                    object infoVal = info[field];

                    // Mirrors Max with the comparison reversed, e.g. 5, null, 9, 2 gives 2.
                    if (infoVal.IsNotNull() && infoVal is IComparable)
                    {
                        if (minValue == null || (infoVal as IComparable).CompareTo(minValue) < 0)
                            minValue = infoVal;
                    }
                });
                return minValue;
            }
            else
                return null;
        }

        public object Sum(string field)
        {
            if (GetCount() > 0)
            {
                try
                {
                    int notNull = 0;
                    decimal sumValue = 0M;
                    Array.ForEach(info =>
                    {
                        object infoVal = info[field];
                        if (infoVal.IsNotNull())
                        {
                            notNull++;
                            sumValue += Convert.ToDecimal(infoVal);
                        }
                    });

                    // A column whose values are all null gives null, not zero.
                    if (notNull > 0)
                    {
                        VType type = Schema[field].Type;
                        return VHelper.ToVal(type, sumValue);
                    }
                }
                catch (Exception)
                {
                }
            }

            return null;
        }
        #endregion
    }
}
