/*
 * Static entry points for timing metrics: each MetricsRegistry method wraps the registry in a
 * Duration or HighTime recorder and records a TimeSpan under labels. The labels come from plain
 * strings, a MetricsInfo, or a method attribute. Attribute overloads copy the attribute's fields
 * into an array, let ReplaceParameters expand ${name} placeholders and fill blanks from an
 * ISupportMetrics instance, then forward to the string overload. The Err_ forms differ only in
 * writing the Fail code instead of OK. HighTime counts calls that reach 2, 5, 15 or 30 seconds,
 * each threshold in its own counter, and HighTime.Output writes those counters back as text lines.
 */
using System;
using System.Reflection;
using Push.Core;
using Push.Utils;

namespace Push.Metrics
{
    public static class MetricsExtensions
    {
        /// <summary>
        /// Each call returns a new wrapper holding only the registry, so all recorded state lives
        /// in the registry itself.
        /// </summary>
        public static Duration GetDuration(this IMetricsRegistry registry)
        {
            return new Duration(registry);
        }

        public static HighTime GetHighTime(this IMetricsRegistry registry)
        {
            return new HighTime(registry);
        }

    }

    public class HighTime
    {
        private readonly IMetricsRegistry _registry;
        public HighTime(IMetricsRegistry registry)
        {
            this._registry = registry;
        }
        /// <summary>
        /// Thresholds are checked independently, so the counters are cumulative: 16 s increments
        /// ge2, ge5 and ge15 but not ge30, and anything under 2 s records nothing at all.
        /// </summary>
        public void Registry(HighTimeKey key, TimeSpan ts)
        {

            var totalSeconds = ts.TotalSeconds;
            var countKey = key.ToMetricsKey();

            if (totalSeconds >= 2d)
                _registry.IncCount(Keys.Metries.push_times_ge2_count,  countKey, 1);

            if (totalSeconds >= 5d)
                _registry.IncCount(Keys.Metries.push_times_ge5_count, countKey, 1);

            if (totalSeconds >= 15d)
                _registry.IncCount(Keys.Metries.push_times_ge15_count, countKey, 1);

            if (totalSeconds >= 30d)
                _registry.IncCount(Keys.Metries.push_times_ge30_count, countKey, 1);
        }

        /// <summary>
        /// Writes each limit's counter only when it has values, under HELP and TYPE lines of that
        /// counter's name.
        /// </summary>
        public void Output(string companyId, string accountId, string corpId, System.Collections.Generic.List<string> output)
        {
            { 
                var vals = _registry.GetMetrics(companyId, accountId, corpId, 
                    Keys.Metries.push_times_ge2_count);

                if(vals.IsNotEmpty())
                {
                    output.Add($"# HELP {Keys.Metries.push_times_ge2_count} BRIVATO-处理时间超2秒计数");
                    output.Add($"# TYPE {Keys.Metries.push_times_ge2_count} counter");
                    // The 0 format rounds the stored values to whole numbers.
                    vals.ForEach(val => output.Add($"{Keys.Metries.push_times_ge2_count}{val.Key} {val.Value:0}"));
                }
            }

            {
                var vals = _registry.GetMetrics(companyId, accountId, corpId,
                    Keys.Metries.push_times_ge5_count);

                if (vals.IsNotEmpty())
                {
                    output.Add($"# HELP {Keys.Metries.push_times_ge5_count} BRIVATO-处理时间超5秒计数");
                    output.Add($"# TYPE {Keys.Metries.push_times_ge5_count} counter");
                    vals.ForEach(val => output.Add($"{Keys.Metries.push_times_ge5_count}{val.Key} {val.Value:0}"));
                }
            }

            {
                var vals = _registry.GetMetrics(companyId, accountId, corpId,
                    Keys.Metries.push_times_ge15_count);

                if (vals.IsNotEmpty())
                {
                    output.Add($"# HELP {Keys.Metries.push_times_ge15_count} BRIVATO-处理时间超15秒计数");
                    output.Add($"# TYPE {Keys.Metries.push_times_ge15_count} counter");
                    vals.ForEach(val => output.Add($"{Keys.Metries.push_times_ge15_count}{val.Key} {val.Value:0}"));
                }
            }

            {
                var vals = _registry.GetMetrics(companyId, accountId, corpId,
                    Keys.Metries.push_times_ge30_count);

                if (vals.IsNotEmpty())
                {
                    output.Add($"# HELP {Keys.Metries.push_times_ge30_count} BRIVATO-处理时间超30秒计数");
                    output.Add($"# TYPE {Keys.Metries.push_times_ge30_count} counter");
                    vals.ForEach(val => output.Add($"{Keys.Metries.push_times_ge30_count}{val.Key} {val.Value:0}"));
                }
            }
        }
        
    }

    public class HighTimeKey
    {

        /// <summary>
        /// Unlike DurationKey, this key carries an extra key label, placed between obj and op in
        /// the metrics key.
        /// </summary>
        public HighTimeKey(int code, string type, string obj, string key, string op)
        {
            Code = code;
            Type = type;
            Obj = obj;
            Key = key;
            Op = op;
        }

        #region 接口实现

        public int Code { get; set; }
        public string Type { get; set; }
        public string Obj { get; set; }
        public string Key { get; set; }
        public string Op { get; set; }

        public string ToMetricsKey()
        {
            // Produces {code="..",type="..",obj="..",key="..",op=".."}, and the same string is
            // used for all four threshold counters.
            return $"{{code=\"{Code}\",type=\"{Type}\",obj=\"{Obj}\",key=\"{Key}\",op=\"{Op}\"}}";
        }

        #endregion
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class HighTimeAttribute : Attribute
    {
        public HighTimeAttribute()
        {
        }

        /// <summary>
        /// Fields accept ${name} placeholders, which ReplaceParameters resolves against the
        /// annotated method's arguments.
        /// </summary>
        public HighTimeAttribute(string type, string obj, string key, string op)
        {
            Type = type;
            Obj = obj;
            Key = key;
            Op  = op;
        }

        public string Type { get; set; }
        public string Obj { get; set; }
        public string Key { get; set; }
        public string Op { get; set; }
    }

    public class MetricsRegistry
    {
        /// <summary>
        /// 统计耗时
        /// </summary>
        public static void Duration(IMetricsRegistry registry, string type, string obj, string op, TimeSpan ts)
        {
            // A null registry turns the call into a no-op, so passing null disables timing.
            if(registry != null)
            {
                var duration = registry.GetDuration();
                duration.Registry(new DurationKey(Keys.Code.OK, type, obj, op), ts);
            }
        }

        public static void Duration(IMetricsRegistry registry, MetricsInfo info, string op, TimeSpan ts)
        {
            // Takes only type and obj from info; op comes from the caller and the code is OK.
            MetricsRegistry.Duration(registry, info.Type, info.Obj, op, ts);
        }

        /// <summary>
        /// 统计一般方法耗时： 注解只能解析 MetricsInfo 或者 DurationAttribute
        /// </summary>
        public static void Duration(IMetricsRegistry registry, DurationAttribute attr, object instance, MethodInfo method, object[] parameters, TimeSpan ts)
        {
            if(registry !=null && attr != null)
            {
                // Expansion writes into this array, so the attribute's own properties stay
                // unchanged.
                var list = new string[]{ attr.Type, attr.Obj, attr.Op };

                ReplaceParameters(list, instance, method, parameters);

                MetricsRegistry.Duration(registry, list[0], list[1], list[2], ts);
            }
        }
        
        /// <summary>
        /// 统计出错耗时
        /// </summary>
        public static void Err_Duration(IMetricsRegistry registry, string type, string obj, string op, TimeSpan ts, Exception ex)
        {
            if(registry != null)
            {
                var duration = registry.GetDuration();
                // Same as Duration but labeled Fail, so failed and successful calls form separate
                // series under the code label.
                duration.Registry(new DurationKey(Keys.Code.Fail, type, obj, op), ts);
            }
        }

        public static void Err_Duration(IMetricsRegistry registry, MetricsInfo info, string op, TimeSpan ts, Exception ex)
        {
            MetricsRegistry.Err_Duration(registry, info.Type, info.Obj, op, ts, ex);
        }

        /// <summary>
        /// 统计一般方法耗时： 注解只能解析 MetricsInfo 或者 DurationAttribute
        /// </summary>
        public static void Err_Duration(IMetricsRegistry registry, DurationAttribute attr, object instance, MethodInfo method, object[] parameters, TimeSpan ts, Exception ex)
        {
            if(registry != null && attr != null)
            {
                var list = new string[] { attr.Type, attr.Obj, attr.Op };
                ReplaceParameters(list, instance, method, parameters);

                MetricsRegistry.Err_Duration(registry, list[0], list[1], list[2], ts, ex);
            }
        }

        /// <summary>
        /// 替换关键词
        /// </summary>
        private static void ReplaceParameters(string[] list, object instance, MethodInfo method, object[] parameters)
        { 
            // Each ${name} that matches a method parameter is replaced by that argument's string
            // form, found by position, so parameters must line up with method.GetParameters(). For
            // example, Obj "${table}" with argument table = "orders" becomes "orders", and a null
            // argument becomes an empty string.
            for(var j = 0; j < list.Length; j++)
            {
                int i = 0;
                foreach (var param in method.GetParameters())
                {
                    if(list[j].IsNotEmpty()) {
                        if(list[j].IndexOf("${"+param.Name+"}") >= 0)
                            list[j] =list[j].Replace("${"+param.Name+"}", $"{parameters[i]}");
                    }
                    // The increment sits outside the emptiness check, so i stays aligned with the
                    // parameter position even when an entry is skipped.
                    i++;
                }
            }

            // Blanks left after expansion are filled from the instance's Metrics: entry 0 from
            // Type, entry 1 from Obj and entry 2 from Key. Index 2 is Op in the three-entry
            // duration array and Key in the four-entry high-time array, and Op at index 3 is not
            // filled here.
            if (instance is ISupportMetrics support)
            {
                if (list[0].IsEmpty())
                    list[0] = support.Metrics.Type;

                if (list[1].IsEmpty())
                    list[1] = support.Metrics.Obj;

                if (list[2].IsEmpty())
                    list[2] = support.Metrics.Key;
            }
        }

        public static void HighTime(IMetricsRegistry registry, string type, string obj, string key, string op, TimeSpan ts)
        {
            if (registry != null)
            {
                var hightime = registry.GetHighTime();
                // Uses the OK code; only the thresholds the time reaches are incremented.
                hightime.Registry(new HighTimeKey(Keys.Code.OK, type, obj, key, op), ts);
            }
        }

        public static void HighTime(IMetricsRegistry registry, MetricsInfo info, string op, TimeSpan ts)
        {
            MetricsRegistry.HighTime(registry, info.Type, info.Obj, info.Key, op, ts);
        }

        public static void HighTime(IMetricsRegistry registry, HighTimeAttribute attr, object instance, MethodInfo method, object[] parameters, TimeSpan ts)
        {
            if (registry != null && attr != null)
            {
                // The order type, obj, key, op must match the positional arguments passed to
                // HighTime below.
                var list = new string[] { attr.Type, attr.Obj, attr.Key, attr.Op };

                ReplaceParameters(list, instance, method, parameters);

                MetricsRegistry.HighTime(registry, list[0], list[1], list[2], list[3], ts);
            }
        }

        public static void Err_HighTime(IMetricsRegistry registry, string type, string obj, string key, string op, TimeSpan ts, Exception ex)
        {
            if (registry != null)
            {
                var hightime = registry.GetHighTime();
                // The Fail code keeps slow failed calls apart from slow successful ones in every
                // threshold counter.
                hightime.Registry(new HighTimeKey(Keys.Code.Fail, type, obj, key, op), ts);
            }
        }

        public static void Err_HighTime(IMetricsRegistry registry, MetricsInfo info, string op, TimeSpan ts, Exception ex)
        {
            MetricsRegistry.Err_HighTime(registry, info.Type, info.Obj, info.Key, op, ts, ex);
        }

        public static void Err_HighTime(IMetricsRegistry registry, HighTimeAttribute attr, object instance, MethodInfo method, object[] parameters, TimeSpan ts, Exception ex)
        {
            if (registry != null && attr != null)
            {
                var list = new string[] { attr.Type, attr.Obj, attr.Key, attr.Op };
                ReplaceParameters(list, instance, method, parameters);
                MetricsRegistry.Err_HighTime(registry, list[0], list[1], list[2], list[3], ts, ex);
            }
        }
    }
}
