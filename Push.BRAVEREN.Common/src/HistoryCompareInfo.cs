/*
 * Result of comparing a record with one history entry. It holds a caption and an overall Equal
 * flag, plus one detail line per field with the current and history values as text. Details starts
 * empty.
 */
using System;
using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class HistoryCompareInfo
    {
        public int ExecKey { get; set; }
        public string Caption { get; set; }
        public string Equal { get; set; }
        public List<HistoryCompareLineInfo> Details { get; set; } = new List<HistoryCompareLineInfo>(); 
    }
    [Serializable]
    public class HistoryCompareLineInfo
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string Current { get; set; }
        public string History { get; set; }
        public string Equal { get; set; }
    }
}
