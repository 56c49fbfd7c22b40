/*
 * Translates date-part aliases into canonical part names, and numeric style codes into date format
 * strings built from %-specifiers (%i minutes, %f fractional seconds, %p AM/PM). The static
 * constructor fills two lookup tables once. Get and GetFormat only read those tables, so they can
 * be called in any order.
 */
using System;
using System.Collections.Generic;

namespace Push.Data.MySql
{
    public class DatePartParser
    {
        /// <summary>
        /// Maps each canonical part constant to its lowercase aliases. No alias appears under two
        /// keys, so Get finds at most one match.
        /// </summary>
        private static Dictionary<string, List<string>> dictParts;
        /// <summary>
        /// Maps a style code, held as a string, to its format string. Several codes share the same
        /// format.
        /// </summary>
        private static Dictionary<string, string> dictFormat; 
        
        public const string YEAR = "YEAR";
        public const string QUARTER = "QUARTER";
        public const string MONTH = "MONTH";
        public const string WEEK = "WEEK";
        public const string WEEKDAY = "WEEKDAY";
        public const string DAY = "DAY";
        public const string HOUR = "HOUR";
        public const string MINUTE = "MINUTE";
        public const string SECOND = "SECOND";
        public const string MILLISECOND = "MILLISECOND";
        public const string MICROSECOND = "MICROSECOND";
        public const string DAYOFYEAR = "DAYOFYEAR";
        
        /// <summary>
        /// Runs once before the first static member is used, so both tables are filled before Get
        /// or GetFormat reads them.
        /// </summary>
        static DatePartParser()
        {
            dictParts = new Dictionary<string, List<string>>();  
            dictParts.Add(YEAR, new List<string>(){ "year", "yy", "yyyy" });
            dictParts.Add(QUARTER, new List<string>(){ "quarter", "qq", "q" });
            dictParts.Add(MONTH, new List<string>(){ "month", "mm", "m" });
            dictParts.Add(WEEK, new List<string>(){ "week", "wk", "ww" });
            dictParts.Add(WEEKDAY, new List<string>(){ "weekday", "dw" });
            dictParts.Add(DAY, new List<string>(){ "day", "dd", "d" });
            dictParts.Add(HOUR, new List<string>(){ "hour", "hh" });
            dictParts.Add(MINUTE, new List<string>(){ "minute", "mi", "n" });
            dictParts.Add(SECOND, new List<string>(){ "second", "ss", "s" });
            dictParts.Add(MILLISECOND, new List<string>(){ "millisecond", "ms" });
            dictParts.Add(MICROSECOND, new List<string>(){ "microsecond", "mcs" });
            // "y" maps to DAYOFYEAR, not YEAR. Only "yy" and "yyyy" mean YEAR.
            dictParts.Add(DAYOFYEAR, new List<string>(){ "dayofyear", "dy", "y" });

            dictFormat = new Dictionary<string, string>();
            // In most pairs, the code below 100 uses the two-digit year %y and the code plus 100
            // uses the four-digit %Y, for example "1" versus "101".
            dictFormat.Add("1", "%m/%d/%y");
            dictFormat.Add("101", "%m/%d/%Y");
            dictFormat.Add("2", "%y.%m.%d");
            dictFormat.Add("102", "%Y.%m.%d");
            dictFormat.Add("3", "%d/%m/%y");
            dictFormat.Add("103", "%d/%m/%Y");
            dictFormat.Add("4", "%d.%m.%y");
            dictFormat.Add("104", "%d.%m.%Y");
            dictFormat.Add("5", "%d-%m-%y");
            dictFormat.Add("105", "%d-%m-%Y");
            dictFormat.Add("6", "%d %m %y");
            dictFormat.Add("106", "%d %m %Y");
            dictFormat.Add("7", "%m %d,%y");
            dictFormat.Add("107", "%m %d,%Y");
            dictFormat.Add("8", "%H:%i:%s");
            dictFormat.Add("24", "%H:%i:%s");
            dictFormat.Add("108", "%H:%i:%s");
            dictFormat.Add("9", "%m %d %Y %h:%i:%s:%f%p");
            dictFormat.Add("109", "%m %d %Y %h:%i:%s:%f%p");
            dictFormat.Add("10", "%m-%d-%y");
            dictFormat.Add("110", "%m-%d-%Y");
            dictFormat.Add("11", "%y/%m/%d");
            dictFormat.Add("111", "%Y/%m/%d");
            dictFormat.Add("12", "%y%m%d");
            dictFormat.Add("112", "%Y%m%d");
            dictFormat.Add("13", "%d %m %Y %H:%i:%s:%f");
            dictFormat.Add("113", "%d %m %Y %H:%i:%s:%f");
            dictFormat.Add("14", "%H:%i:%s:%f");
            dictFormat.Add("114", "%H:%i:%s:%f");
            dictFormat.Add("20", "%Y-%m-%d %H:%i:%s");
            dictFormat.Add("120", "%Y-%m-%d %H:%i:%s");
            dictFormat.Add("21", "%Y-%m-%d %H:%i:%s:%f");
            dictFormat.Add("25", "%Y-%m-%d %H:%i:%s:%f");
            dictFormat.Add("121", "%Y-%m-%d %H:%i:%s:%f");
            dictFormat.Add("22", "%m/%d/%y %h:%i:%s %p");
            dictFormat.Add("23", "%Y-%m-%d");
            dictFormat.Add("126", "%Y-%m-%dT%H:%i:%s.%f");
            dictFormat.Add("127", "%Y-%m-%dT%H:%i:%s.%f");
            dictFormat.Add("130", "%d %m %Y %h:%i:%s.%f%p");
            dictFormat.Add("131", "%d/%m/%Y %h:%i:%s.%f%p");
        }

        /// <summary>
        /// Lowercases the input and returns the key of the first alias list that contains it. For
        /// example, "YY" becomes "yy", which matches YEAR. Unknown input is returned unchanged with
        /// its original casing. A null argument throws at ToLower.
        /// </summary>
        public static string Get(string datePart)
        {
            foreach (KeyValuePair<string, List<string>> x in dictParts)
            {
                if (x.Value.Contains(datePart.ToLower()))
                    return x.Key;
            }
            return datePart;
        }
        
        public static string GetFormat(string code)
        {
            // The match is on the exact string, so "01" or " 1" fall through to the default. A
            // null code makes ContainsKey throw.
            if (dictFormat.ContainsKey(code))
                return dictFormat[code];
            else
                return "%Y-%m-%d %H:%i:%s";
        } 
    }
}
