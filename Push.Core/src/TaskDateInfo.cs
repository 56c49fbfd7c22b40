/*
 * Describes a task's active window and the weekdays on which it may run. The start and the end are
 * each a date plus a time of day packed as an HHmm integer. TaskInfo uses CalcStart and CalcEnd to
 * bound candidate run times and IsWeekDay to filter them.
 */
using System;

namespace Push.Core
{
    /// <summary>
    /// 日期配置
    /// </summary>
    public class TaskDateInfo
    {

        /// <summary>
        /// 启用日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 启用时刻，格式HHmm
        /// </summary>
        public int StartTime { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 结束时刻，格式HHmm
        /// </summary>
        public int EndTime { get; set; }

        /// <summary>
        /// 星期一有效
        /// </summary>
        public bool Monday { get; set; }
        /// <summary>
        /// 星期二有效
        /// </summary>
        public bool Tuesday { get; set; }
        /// <summary>
        /// 星期三有效
        /// </summary>
        public bool Wednesday { get; set; }
        /// <summary>
        /// 星期四有效
        /// </summary>
        public bool Thursday { get; set; }
        /// <summary>
        /// 星期五有效
        /// </summary>
        public bool Friday { get; set; }
        /// <summary>
        /// 星期六有效
        /// </summary>
        public bool Saturday { get; set; }
        /// <summary>
        /// 星期日有效
        /// </summary>
        public bool Sunday { get; set; }



        /// <summary>
        /// EndTime 1730 adds 17 hours and 30 minutes to EndDate, and any time of day already in
        /// EndDate is kept and added to. Minutes above 59 carry into the hour, so 1075 adds 10
        /// hours and 75 minutes.
        /// </summary>
        public DateTime CalcEnd()
        {
            var dateEnd = EndDate;
            dateEnd = dateEnd.AddHours(EndTime / 100);
            return dateEnd.AddMinutes(EndTime % 100);
        }

        /// <summary>
        /// Splits StartTime into hours and minutes the same way CalcEnd does and adds them to
        /// StartDate.
        /// </summary>
        public DateTime CalcStart()
        {
            var dateStart = StartDate;
            dateStart = dateStart.AddHours(StartTime / 100);
            return dateStart.AddMinutes(StartTime % 100);
        }

        /// <summary>
        /// 星期几需要执行
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool IsWeekDay(DateTime date)
        {
            // Returns the flag for the day of date. A candidate on a day whose flag is false is
            // rejected by TaskInfo's date-window calculations.
            if (date.DayOfWeek == DayOfWeek.Monday)
                return Monday;
            else if (date.DayOfWeek == DayOfWeek.Tuesday)
                return Tuesday;
            else if (date.DayOfWeek == DayOfWeek.Wednesday)
                return Wednesday;
            else if (date.DayOfWeek == DayOfWeek.Thursday)
                return Thursday;
            else if (date.DayOfWeek == DayOfWeek.Friday)
                return Friday;
            else if (date.DayOfWeek == DayOfWeek.Saturday)
                return Saturday;
            else if (date.DayOfWeek == DayOfWeek.Sunday)
                return Sunday;
            else
                return false;
        }
    }
}
