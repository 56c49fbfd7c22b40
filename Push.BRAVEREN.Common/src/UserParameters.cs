/*
 * Resolves parameter values from stored settings. NormalParamValue returns a named system or user
 * variable with year and period shifts, or else a default text. DateTimeParamValue adds a date
 * built from today by month, week and day rules. Under the "Multi" typology a result becomes a
 * string array or null, and GetDisplayValue turns any result into text. Flags are the
 * case-sensitive strings "Y" and "N".
 */
using System;
using Push.Core;
using Push.Utils;
using Push.Data;
using Push.Data.Query;
using Newtonsoft.Json;

using StringExtensions = Push.StringExternsions;
using ObjectExtensions = Push.ObjectExternsions;
using ArrayExtensions = Push.ArrayExternsions;

namespace Push.BRAVEREN.Common
{
    public class DateTimeParamValue : NormalParamValue
    {
        public int DayValue { set; get; }
        public int WeekValue { set; get; }
        public int MonthValue { set; get; }
        public string DateValue { set; get; }

        /// <summary>
        /// With IsNullDate "Y", GetValue returns null instead of working out a date.
        /// </summary>
        public string IsNullDate { set; get; } = "N";
        public string IsServerDate { set; get; } = "Y";

        /// <summary>
        /// DayFixed also takes "M" for day of month and "W" for day of week; any other value makes
        /// DayValue a relative day count.
        /// </summary>
        public string DayFixed { set; get; } = "N";
        public string WeekFixed { set; get; } = "N";
        public string MonthFixed { set; get; } = "N";
        public string DateFixed { set; get; } = "N";

        public override object GetValue(string paramTypology, string paramVType)
        {
            if (paramTypology.IsEmpty())
                paramTypology = "Normal";

            if (paramVType.IsEmpty())
                paramVType = "String";

            // Only DateTime-typed parameters that are not system parameters get the date rules;
            // all others go to the base lookup.
            if (this.IsSysParameter != "Y" && paramVType == "DateTime")
            {
                DateTime? time = null;

                if (this.IsNullDate == "Y")
                {
                    time = null;
                }
                else
                {
                    time = this.GetDateTimeValue();
                }

                // A set nullable date boxes to a plain DateTime, which GetDisplayValue then
                // recognises.
                if (paramTypology == "Multi" && time.IsNotNull())
                {
                    return new string[] { time.Value.ToShortDateString() };
                }
                else
                {
                    return time;
                }
            }
            else
            {
                return base.GetValue(paramTypology, paramVType);
            }
        }

        /// <summary>
        /// DateFixed "Y" parses DateValue with Convert.ToDateTime, and "N" builds a date from today
        /// in month, week and day steps. Any other value yields today.
        /// </summary>
        private DateTime GetDateTimeValue()
        {
            if(this.DateFixed == "Y")
            {
                return Convert.ToDateTime(this.DateValue);
            }
            else if (this.DateFixed == "N")
            {
                int monthOffset = 0;
                int dayOffset = 0;

                var dateNow = DateTime.Today;

                // A fixed month is clamped to 1..12 within the current year, so MonthValue 15
                // moves to December. A non-fixed month is a relative offset, and other flag values
                // leave the month unchanged.
                if (this.MonthFixed == "Y")
                {
                    int monthTarget = this.MonthValue;

                    if (monthTarget < 1)
                        monthOffset = 1 - dateNow.Month;
                    else if (monthTarget > 12)
                        monthOffset = 12 - dateNow.Month;
                    else
                        monthOffset = monthTarget - dateNow.Month;
                }
                else if (this.MonthFixed == "N")
                {
                    monthOffset = this.MonthValue;
                }

                var result = dateNow.AddMonths(monthOffset);

                // Day-of-month mode returns here and ignores the week settings. A DayValue at or
                // above the month length gives the last day, zero or less gives the 1st, and any
                // other value gives that day.
                if(this.DayFixed== "M")
                {
                    int dayTarget = this.DayValue;

                    int daysOfMonth = this.GetDaysCountOfMonth(result);

                    monthOffset = 0;

                    // Going forward a month and then back by that date's day lands on the last day
                    // of result's month. For example, from the 10th of a 31-day month, the next
                    // month's 10th minus 10 days is the 31st.
                    if (dayTarget >= daysOfMonth)
                    {
                        monthOffset += 1;
                        dayOffset = -1 * result.AddMonths(monthOffset).Day;
                    }
                    else if (dayTarget <= 0)
                    {
                        dayOffset = (1 - result.Day);
                    }
                    else
                    {
                        dayOffset = dayTarget - result.Day;
                    }

                    var res = result.AddMonths(monthOffset);
                    return res.AddDays(dayOffset);
                }

                // A fixed week is clamped to 1..5 and counted from the 1st, so it lands on day 1,
                // 8, 15, 22 or 29. Week 5 in a 28-day month rolls over to the next month's 1st.
                // Otherwise WeekValue is a relative number of weeks.
                if (this.WeekFixed == "Y")
                {
                    int weekOfMonth = 1;
                    if (this.WeekValue < 1)
                        weekOfMonth = 1;
                    else if (this.WeekValue > 5)
                        weekOfMonth = 5;
                    else
                        weekOfMonth = this.WeekValue;

                    dayOffset = (1 - result.Day);
                    dayOffset += 7 * (weekOfMonth - 1);
                }
                else
                {
                    dayOffset = 7 * this.WeekValue;
                }

                var resDate = result.AddDays(dayOffset);

                // Weekdays run from Monday as 1 to Sunday as 7. The clamped DayValue picks that
                // weekday within resDate's week, so a Wednesday with DayValue 5 moves two days to
                // Friday.
                if (this.DayFixed== "W")
                {
                    int targetDayOfWeek = this.DayValue;
                    int dayOfWeek = 0;
                    if (targetDayOfWeek > 7)
                        dayOfWeek = 7;
                    else if (targetDayOfWeek < 1)
                        dayOfWeek = 1;
                    else
                        dayOfWeek = targetDayOfWeek;
                    dayOffset = (-1 * this.GetTodayOfWeek(resDate) + dayOfWeek);

                    return resDate.AddDays(dayOffset);
                }
                else
                {
                    // With a fixed week, the date first moves to today's weekday within its
                    // Monday-based week, and then DayValue days are added.
                    if (this.WeekFixed == "Y")
                    {
                        dayOffset = -1 * this.GetTodayOfWeek(resDate) + this.GetTodayOfWeek(DateTime.Today);
                        return resDate.AddDays(this.DayValue + dayOffset);
                    }
                    return resDate.AddDays(this.DayValue);
                }
            }

            return DateTime.Today;
        }

        /// <summary>
        /// Gives Monday-first numbers, from 1 for Monday to 7 for Sunday.
        /// </summary>
        private int GetTodayOfWeek(DateTime date)
        {
            if (date.DayOfWeek == DayOfWeek.Monday)
                return 1;
            else if (date.DayOfWeek == DayOfWeek.Tuesday)
                return 2;
            else if (date.DayOfWeek == DayOfWeek.Wednesday)
                return 3;
            else if (date.DayOfWeek == DayOfWeek.Thursday)
                return 4;
            else if (date.DayOfWeek == DayOfWeek.Friday)
                return 5;
            else if (date.DayOfWeek == DayOfWeek.Saturday)
                return 6;
            else if (date.DayOfWeek == DayOfWeek.Sunday)
                return 7;
            else
                return 1;
        }

        /// <summary>
        /// Moves to the 1st and finds which of 31, 30, 29 or 28 added days equals one added month.
        /// For a 29-day February, the 1st plus 29 days is March 1st, giving 29.
        /// </summary>
        private int GetDaysCountOfMonth(DateTime dateNow)
        {
            int dayOffset = 1 - dateNow.Day;

            var resDate = dateNow.AddDays(dayOffset);

            if (resDate.AddMonths(1).CompareTo(resDate.AddDays(31)) == 0)
                return 31;
            else if (resDate.AddMonths(1).CompareTo(resDate.AddDays(30)) == 0)
                return 30;
            else if (resDate.AddMonths(1).CompareTo(resDate.AddDays(29)) == 0)
                return 29;
            else if (resDate.AddMonths(1).CompareTo(resDate.AddDays(28)) == 0)
                return 28;

            return 31;
        }
    }

    [Serializable]
    public class NormalParamValue
    {
        public string IsSysParameter { set; get; }
        public string SysParameterName { set; get; }
        public int PriodOffset { set; get; }
        public string TableName { set; get; }
        public string DefValue { set; get; }

        public virtual object GetValue(string paramTypology, string paramVType)
        {
            if (paramTypology.IsEmpty())
                paramTypology = "Normal";

            if (paramVType.IsEmpty())
                paramVType = "String";

            var dict = this.ReadSystemParamerers();

            if (this.IsSysParameter == "Y")
            {
                object v = null;

                // Any "@" is removed before the lookup, and a null name formats to an empty key.
                string key = string.Format("{0}", this.SysParameterName).Replace("@", string.Empty);

                if (dict.ContainsKey(key))
                {
                    // Any parse or conversion failure, such as a period value shorter than six
                    // characters, is swallowed and leaves v null.
                    try
                    {
                        // Year variables are shifted by PriodOffset as whole numbers and returned
                        // as text.
                        if (key.In("Sys_AbsYear", "Sys_GLAbsYear", "Sys_CostAbsYear"))
                        {
                            v = (Convert.ToInt32(dict[key].Value) + this.PriodOffset).ToString();
                        }
                        else if (key.In("Sys_AbsID", "Sys_GLAbsID", "Sys_CostAbsID", "Sys_StockAbsID", "Sys_APARAbsID", "Sys_PurAbsID", "Sys_SaleAbsID", "Sys_BatchAbsID"))
                        {
                            // A period value is read as four year digits and then two month
                            // digits. The month plus PriodOffset wraps into 1..12 and carries into
                            // the year. For example, month 11 with offset 3 becomes month 2 of the
                            // next year, written with a two-digit month.
                            var year = Int32.Parse(string.Format("{0}", dict[key].Value).Substring(0, 4));
                            var month = Int32.Parse(string.Format("{0}", dict[key].Value).Substring(4, 2)) + this.PriodOffset;
                            while (month < 1)
                            {
                                year--;
                                month += 12;
                            }

                            while (month > 12)
                            {
                                year++;
                                month -= 12;
                            }

                            v = string.Format("{0}{1:00}", year, month);
                        }
                        else
                        {
                            v = dict[key].Value;
                        }
                    }
                    catch (Exception) { }
                }
                else if (this.SysParameterName == "@Rep_Obj")
                {
                    // "@Rep_Obj" is matched with its "@", and only when no variable of that name
                    // exists.
                    v = this.TableName;
                }

                // Under "Multi" a missing or empty value becomes null, and a date becomes a
                // one-element array of its short date text.
                if (paramTypology == "Multi")
                {
                    if (v.IsNotNull() && v is DateTime)
                    {
                        return new string[] { ((DateTime)v).ToShortDateString() };
                    }
                    else
                    {
                        var tmp = string.Format("{0}", v);
                        if (tmp.IsNotEmpty())
                        {
                            return new string[] { tmp };
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return v;
                }
            }

            // Non-system values come from DefValue. Under "Multi" it is split on commas and empty
            // pieces are dropped, so "a,,b" gives ["a","b"], and an empty DefValue gives null.
            if (paramTypology == "Multi")
            {
                if (this.DefValue.IsNotEmpty())
                    return this.DefValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                else
                    return null;
            }

            return this.DefValue;
        }

        /// <summary>
        /// Shows dates as short date text and joins arrays with commas. Null becomes an empty
        /// string, and anything else goes through string formatting.
        /// </summary>
        public string GetDisplayValue(string paramTypology, string paramVType)
        {
            var v = this.GetValue(paramTypology, paramVType);

            if (v.IsNotNull())
            {
                if (v is DateTime)
                {
                    return ((DateTime)v).ToShortDateString();
                }
                else if (v is string[])
                {
                    return string.Join(",", (v as string[]));
                }
                return string.Format("{0}", v);
            }

            return string.Empty;
        }

        protected System.Collections.Generic.Dictionary<string, IParameter> ReadSystemParamerers()
        {
            // System variables go in first and user variables after them. A user variable that
            // shares a name with a system one makes Dictionary.Add throw.
            System.Collections.Generic.Dictionary<string, IParameter> hashtable = new System.Collections.Generic.Dictionary<string, IParameter>();

            foreach (var p in SysData.Variables.BuildParameters())
            {
                hashtable.Add(p.Name, p);
            }

            foreach (var p in UserData.Variables.BuildParameters())
            {
                hashtable.Add(p.Name, p);
            }

            return hashtable;
        }
    }
}
