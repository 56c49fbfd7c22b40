/*
 * Describes one scheduled job: its identity, its tenant, up to five free-form parameters and a
 * repeat rule of TimeSpan units of a TimeKind. CalcNext turns the rule into the next run time.
 * Without a date window it adds the span to now. With UseDate it looks for the first slot at or
 * after now that lies between Date's start and end and falls on an allowed weekday, and returns
 * null if there is none. Second, minute and hour kinds count fixed slots from the window start.
 * Day, week, month and year kinds build one candidate and let FitWeekDay shift it up to six days
 * to meet the weekday filter.
 */
using System;

namespace Push.Core
{
    public class TaskInfo
    {
        /// <summary>
        /// 任务编号
        /// </summary>
        public string TaskID { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 执行类别编号
        /// </summary>
        public string ExecuteID { get; set; }
        /// <summary>
        /// 执行间隔
        /// </summary>
        public int TimeSpan { get; set; }
        /// <summary>
        /// 间隔类型（年月日时分秒）
        /// </summary>
        public TimeKind TimeKind { get; set; }
        /// <summary>
        /// 是否重复执行
        /// </summary>
        public bool Repeat { get; set; }


        /// <summary>
        /// 企业ID
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 账套ID
        /// </summary>
        public string AccountID { get; set; }
        /// <summary>
        /// 业务公司ID
        /// </summary>
        public string CorpID { get; set; }



        /// <summary>
        /// 是否使用日期配置
        /// </summary>
        public bool UseDate { get; set; }
        /// <summary>
        /// 日期配置
        /// </summary>
        public TaskDateInfo Date { get; set; }


        /// <summary>
        /// 参数1
        /// </summary>
        public string Param1 { get; set; }
        /// <summary>
        /// 参数2
        /// </summary>
        public string Param2 { get; set; }
        /// <summary>
        /// 参数3
        /// </summary>
        public string Param3 { get; set; }
        /// <summary>
        /// 参数4
        /// </summary>
        public string Param4 { get; set; }
        /// <summary>
        /// 参数5
        /// </summary>
        public string Param5 { get; set; }




        //不使用日期配置，从当前时间+TimeSpan
        //使用日期配置
        //  从【启用日期】+【时刻】到【结束日期】+【时刻】
        //  周几有效

        /// <summary>
        /// 计算执行时刻
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public DateTime? CalcNext(DateTime now)
        {
            // When UseDate is set, Date must not be null, because every helper calls its methods.
            if (UseDate)
            {
                if (TimeKind == TimeKind.Year)
                    return Year_CalcNext(now);

                if (TimeKind == TimeKind.Month)
                    return Month_CalcNext(now);

                if (TimeKind == TimeKind.Week)
                    return Week_CalcNext(now);

                if (TimeKind == TimeKind.Day)
                    return Day_CalcNext(now);

                if (TimeKind == TimeKind.Hour)
                    return Hour_CalcNext(now);

                if (TimeKind == TimeKind.Minute)
                    return Minute_CalcNext(now);

                if (TimeKind == TimeKind.Second)
                    return Second_CalcNext(now);
            }
            else
            {
                // Example: Hour kind, TimeSpan 2 and now 09:15 give 11:15 the same day. Adding
                // moves forward from now, not from any earlier planned time.
                if (TimeKind == TimeKind.Year)
                    return now.AddYears(TimeSpan);

                if (TimeKind == TimeKind.Month)
                    return now.AddMonths(TimeSpan);

                if (TimeKind == TimeKind.Week)
                    return now.AddDays(TimeSpan * 7);

                if (TimeKind == TimeKind.Day)
                    return now.AddDays(TimeSpan);

                if (TimeKind == TimeKind.Hour)
                    return now.AddHours(TimeSpan);

                if (TimeKind == TimeKind.Minute)
                    return now.AddMinutes(TimeSpan);

                if (TimeKind == TimeKind.Second)
                    return now.AddSeconds(TimeSpan);

            }

            // Reached only when TimeKind matches none of the seven kinds. TaskManager.Add treats
            // the null as an invalid configuration, while Init skips the task.
            return null;
        }

        #region 使用日期配置

        protected DateTime? Second_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            // Slots fall at start plus k times TimeSpan seconds. Ceiling picks the first slot at
            // or after now, and Max(0) clamps to start when now is earlier. Example: start
            // 08:00:00, TimeSpan 30 and now 08:01:10 give 70/30 rounded up to 3, so the slot is
            // 08:01:30.
            var dateNext = start.AddSeconds(Math.Max(0, Math.Ceiling((now - start).TotalSeconds / this.TimeSpan)) * this.TimeSpan);
            // Pass 0 tries the slot found above. Passes 1 to 6 jump to midnight of each following
            // day, counted from the later of start and now, and take the first slot at or after
            // that midnight. A slot on a disallowed weekday is retried on up to six later days
            // before null is returned.
            for (int i = 0; i <= 6; i++)
            {
                if (i != 0)
                {
                    dateNext = (start > now ? start : now).Date.AddDays(i);
                    dateNext = start.AddSeconds(Math.Ceiling((dateNext - start).TotalSeconds / this.TimeSpan) * this.TimeSpan);
                }

                if (dateNext >= start && dateNext <= end)
                {
                    if (dateNext >= now)//计算到今天，且时间还没过去。否则计算到未来某天
                    {
                        if (this.Date.IsWeekDay(dateNext))
                        {
                            return dateNext;
                        }
                    }
                }
            }
            return null;
        }

        protected DateTime? Minute_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            // Uses the same slot search as Second_CalcNext, in minutes. Example: start 08:00,
            // TimeSpan 15 and now 08:20 give 08:30.
            var dateNext = start.AddMinutes(Math.Max(0, Math.Ceiling((now - start).TotalMinutes / this.TimeSpan)) * this.TimeSpan);
            for (int i = 0; i <= 6; i++)
            {
                if (i != 0)
                {
                    dateNext = (start > now ? start : now).Date.AddDays(i);
                    dateNext = start.AddMinutes(Math.Ceiling((dateNext - start).TotalMinutes / this.TimeSpan) * this.TimeSpan);
                }

                if (dateNext >= start && dateNext <= end)
                {
                    if (dateNext >= now)//计算到今天，且时间还没过去。否则计算到未来某天
                    {
                        if (this.Date.IsWeekDay(dateNext))
                        {
                            return dateNext;
                        }
                    }
                }
            }
            return null;
        }

        protected DateTime? Hour_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            // Uses the same slot search in hours. Example: start 08:00, TimeSpan 4 and now 13:00
            // give 5/4 rounded up to 2 steps, so 16:00.
            var dateNext = start.AddHours(Math.Max(0, Math.Ceiling((now - start).TotalHours / this.TimeSpan)) * this.TimeSpan);
            for (int i = 0; i <= 6; i++)
            {
                if (i != 0)
                {
                    dateNext = (start > now ? start : now).Date.AddDays(i);
                    dateNext = start.AddHours(Math.Ceiling((dateNext - start).TotalHours / this.TimeSpan) * this.TimeSpan);
                }

                if (dateNext >= start && dateNext <= end)
                {
                    if (dateNext >= now)//计算到今天，且时间还没过去。否则计算到未来某天
                    {
                        if (this.Date.IsWeekDay(dateNext))
                        {
                            return dateNext;
                        }
                    }
                }
            }
            return null;
        }

        protected DateTime? Day_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            // Counts whole days between dates only, so the candidate keeps start's time of day and
            // can fall before now on today's date. Example: start Monday 09:00, TimeSpan 2 and now
            // Wednesday 10:00 give Wednesday 09:00, which is before now. FitWeekDay then moves on
            // to Thursday 09:00 if Thursday is allowed, instead of the next two-day slot.
            var dateNext = start.AddDays(Math.Max(0, Math.Ceiling((now.Date - start.Date).TotalDays / this.TimeSpan)) * this.TimeSpan);

            return FitWeekDay(dateNext, start, end, now);
        }

        protected DateTime? Week_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            // Works like the day kind with a step of TimeSpan weeks in days, so TimeSpan 2 gives
            // 14-day steps.
            var days = this.TimeSpan * 7;
            var dateNext = start.AddDays(Math.Max(0, Math.Ceiling((now.Date - start.Date).TotalDays / days)) * days);

            return FitWeekDay(dateNext, start, end, now);
        }

        protected DateTime? Month_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            var dateNext = start;
            // Steps forward TimeSpan months from start until the candidate reaches now. If start
            // is already at or after now, start itself is the candidate. SetDay restores start's
            // day after each step so a clamp to a short month does not carry on. Example: a start
            // on the 31st gives the 30th in a 30-day month and the 31st again the month after.
            while (dateNext < now)
            {
                dateNext = dateNext.AddMonths(this.TimeSpan);
                dateNext = SetDay(dateNext, start.Day);
            }

            return FitWeekDay(dateNext, start, end, now);
        }

        protected DateTime? Year_CalcNext(DateTime now)
        {
            var start = this.Date.CalcStart();
            var end = this.Date.CalcEnd();

            var dateNext = start;
            // Works like the month kind in steps of TimeSpan years. SetDay restores day 29 when a
            // step lands in a leap-year February after a clamp to the 28th.
            while (dateNext < now)
            {
                dateNext = dateNext.AddYears(this.TimeSpan);
                dateNext = SetDay(dateNext, start.Day);
            }

            return FitWeekDay(dateNext, start, end, now);
        }

        private DateTime SetDay(DateTime next, int day)
        {
            var dayMax = DateTime.DaysInMonth(next.Year, next.Month);
            var dayNew = day > dayMax ? dayMax : day;
            // Builds the date from whole seconds, so any milliseconds are dropped. The day is
            // clamped to the month's last day, so 31 becomes 30 in a 30-day month.
            return new DateTime(next.Year, next.Month, dayNew, next.Hour, next.Minute, next.Second);
        }

        protected DateTime? FitWeekDay(DateTime next, DateTime start, DateTime end, DateTime now)
        {
            var temp = next;
            // Offsets are tried in this order: the candidate itself, then up to six days earlier,
            // then up to six days later. The first that lies in the window, is not before now and
            // falls on an allowed weekday wins, so earlier days are preferred. Example: for a
            // Wednesday candidate with only Monday and Friday allowed, Monday of that week wins if
            // it is not before now, otherwise Friday.
            int[] positionWDs = new int[] { 0, -1, -2, -3, -4, -5, -6, 1, 2, 3, 4, 5, 6 };

            foreach (var positionWD in positionWDs)
            {
                next = temp.AddDays(positionWD);
                if (next >= start && next <= end)
                {
                    if (next >= now)//计算到今天，且时间还没过去。否则计算到未来某天
                    {
                        if (this.Date.IsWeekDay(next))
                        {
                            return next;
                        }
                    }
                }
            }
            // Returns null when no day within six either side qualifies, which includes the case
            // where every weekday flag is false.
            return null;
        }


        #endregion

    }
}
