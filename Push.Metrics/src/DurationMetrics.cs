/*
 * Records request timings as a histogram in a metrics registry and writes them back as exposition
 * text lines. Duration.Registry turns a DurationKey into a brace-wrapped label string. It then
 * adds one to the count series, adds the seconds to the sum series, and adds one to every
 * cumulative bucket whose upper bound covers the time, plus the +Inf bucket. Output reads the sum,
 * count and bucket series for one company, account and corp, and rebuilds the matching count and
 * bucket keys from each sum key. The label text written by DurationKey and DurationLeKey must
 * therefore stay in step with Output's string edits. Keys holds the metric names and label values
 * shared with the high-time counters.
 */
using System;
using System.Collections.Generic;
using Push.Utils;
using Push.Core;

namespace Push.Metrics
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class DurationAttribute : Attribute
    {
        public DurationAttribute()
        {
        }

        /// <summary>
        /// Type, Obj and Op may hold ${name} placeholders, which MetricsRegistry.ReplaceParameters
        /// swaps for the annotated method's argument values before recording; an empty value can be
        /// filled from an ISupportMetrics instance.
        /// </summary>
        public DurationAttribute(string type, string obj, string op)
        {
            Type    = type;
            Obj     = obj;
            Op      = op;
        }

        #region  接口实现 

        public string Type { get; set; }
        public string Obj { get; set; }
        public string Op { get; set; }

        #endregion
    }

    public class Duration
    {
        private const string INF = "+Inf";

        private readonly IMetricsRegistry _registry;

        /// <summary>
        /// Upper bounds in seconds, doubling from 0.1 to 102.4. Registry and Output both walk this
        /// array, so both write the same eleven le labels, each formatted with one decimal.
        /// </summary>
        private readonly double[] _buckets = new double[]  
        {
            0.1, 0.2, 0.4, 0.8, 1.6, 3.2, 6.4, 12.8, 25.6, 51.2, 102.4
        };

        public Duration(IMetricsRegistry registry)
        {
            this._registry = registry;
        }

        /// <summary>
        /// Buckets are cumulative: 0.5 s fails the 0.1, 0.2 and 0.4 bounds and adds one to the
        /// eight buckets from 0.8 to 102.4, while 200 s reaches only +Inf. Either way, count gains
        /// 1 and sum gains the seconds.
        /// </summary>
        public void Registry(DurationKey key, TimeSpan ts)
        {
            
            var totalSeconds    = ts.TotalSeconds;
            var countKey        = key.ToMetricsKey();

            _registry.IncCount(Keys.Metries.push_duration_seconds_count,  countKey, 1);
            _registry.IncValue(Keys.Metries.push_duration_seconds_sum,    countKey, totalSeconds);

            foreach(var time in _buckets)
            {
                // A time exactly equal to a bound counts in that bucket, since le means less than
                // or equal.
                if(time >= ts.TotalSeconds) {
                    
                    var bucketKey = new DurationLeKey(key, $"{time:0.#}").ToMetricsKey();
                    _registry.IncCount(Keys.Metries.push_duration_seconds_bucket, bucketKey, 1);
                }
            }

            // +Inf is incremented unconditionally, so each call adds to it exactly as it adds to
            // the count series for the same labels.
            var  bucketInfKey = new DurationLeKey(key, INF).ToMetricsKey();
            _registry.IncCount(Keys.Metries.push_duration_seconds_bucket,  bucketInfKey, 1);
        }

        /// <summary>
        /// Nothing, not even HELP and TYPE, is written unless at least one sum series exists. Each
        /// sum key then drives one sum line, one count line, eleven bucket lines and a +Inf line,
        /// with absent count or bucket entries written as 0.
        /// </summary>
        public void Output(string companyId, string accountId, string corpId, List<string> output)
        {
            var sumVals = _registry.GetMetrics(companyId, accountId, corpId,       
                Keys.Metries.push_duration_seconds_sum);

            // Count and bucket series are indexed by key so each sum series can look up its
            // partners directly.
            var hashCountVals = _registry.GetMetrics(companyId, accountId, corpId,       
                Keys.Metries.push_duration_seconds_count).AsMap(x=>x.Key);

            var hashBucketVals = _registry.GetMetrics(companyId, accountId, corpId,          
                Keys.Metries.push_duration_seconds_bucket).AsMap(x=>x.Key);

            if(sumVals.IsNotEmpty())
            {
                output.Add("# HELP push_duration_seconds BRIVATO-处理请求耗时统计");
                output.Add("# TYPE push_duration_seconds histogram");
                
                sumVals.ForEach(sumVal =>{

                    // Sum prints up to six decimals, while the 0 format rounds count and bucket
                    // values to whole numbers.
                    output.Add($"{Keys.Metries.push_duration_seconds_sum}{sumVal.Key} {sumVal.Value:0.######}");

                    var cntValue = (hashCountVals.ContainsKey(sumVal.Key))? hashCountVals[sumVal.Key].Value : 0;
                    output.Add($"{Keys.Metries.push_duration_seconds_count}{sumVal.Key} {cntValue:0}");

                    foreach(var time in _buckets)
                    {
                        // Inserts the le label before the closing brace, so
                        // {code="0",type="Query",obj="EV",op="Query"} becomes
                        // ...op="Query",le="0.8"}, the same text DurationLeKey.ToMetricsKey
                        // produces for those labels.
                        var bukcetKey = sumVal.Key.Replace("}", ",le="+$"\"{time:0.#}\"}}");
                        var bukcetValue = (hashBucketVals.ContainsKey(bukcetKey))? hashBucketVals[bukcetKey].Value : 0;

                        output.Add($"{Keys.Metries.push_duration_seconds_bucket}{bukcetKey} {bukcetValue:0}");
                    }

                    var bucketKeyInf = sumVal.Key.Replace("}", ",le=\"+Inf\"}");
                    var bucketValueInf = (hashBucketVals.ContainsKey(bucketKeyInf))? hashBucketVals[bucketKeyInf].Value : 0;
                    output.Add($"{Keys.Metries.push_duration_seconds_bucket}{bucketKeyInf} {bucketValueInf:0}");
                    

                });
            }

            
        }

        
    }

    public class DurationKey
    {
        public DurationKey(int code, string type, string obj, string op)
        { 
            Code    = code;
            Type    = type;
            Obj     = obj;
            Op      = op;
        }

        #region 接口实现

        public int Code { get; set; }
        public string Type { get; set; }
        public string Obj { get; set; }
        public string Op { get; set; }

        public string ToMetricsKey()
        {
            // Doubled braces escape to literal ones, giving
            // {code="0",type="Query",obj="EV",op="Query"}. Output appends le by editing this exact
            // text, so any change here must be mirrored there.
            return $"{{code=\"{Code}\",type=\"{Type}\",obj=\"{Obj}\",op=\"{Op}\"}}";
        }

        #endregion
    }

    public class DurationLeKey
    {
        public DurationLeKey(DurationKey key, string le)
        { 
            Code    = key.Code;
            Type    = key.Type;
            Obj     = key.Obj;
            Op      = key.Op;

            Le      = le;
        }

        public DurationLeKey(int code, string type, string obj, string op, string le)
        { 
            Code    = code;
            Type    = type;
            Obj     = obj;
            Op      = op;

            Le      = le;
        }

        #region 接口实现

        public int Code { get; set; }
        public string Type { get; set; }
        public string Obj { get; set; }
        public string Op { get; set; }

        public string Le { get; set; }

        public string ToMetricsKey()
        {
            // Keeps DurationKey's label order and appends le last, matching the key Output builds
            // by string replacement.
            return $"{{code=\"{Code}\",type=\"{Type}\",obj=\"{Obj}\",op=\"{Op}\",le=\"{Le}\"}}";
        }
        
        #endregion
    }

    /// <summary>
    /// 监控常量
    /// </summary>
    public class Keys
    {
        /// <summary>
        /// 监控指标常量
        /// </summary>
        public class Metries
        {
            public const string push_duration_seconds           = "push_duration_seconds";
            public const string push_duration_seconds_sum       = "push_duration_seconds_sum";
            public const string push_duration_seconds_count     = "push_duration_seconds_count";
            public const string push_duration_seconds_bucket    = "push_duration_seconds_bucket";
            public const string push_times_ge2_count            = "push_times_ge2_count";
            public const string push_times_ge5_count            = "push_times_ge5_count";
            public const string push_times_ge15_count           = "push_times_ge15_count";
            public const string push_times_ge30_count           = "push_times_ge30_count";
        }

        /// <summary>
        /// 结果代码常量
        /// </summary>
        public class Code
        {
            /// <summary>
            /// Written into the code label: the plain Duration and HighTime calls use OK, and the
            /// Err_ variants use Fail.
            /// </summary>
            public const int OK = 0;
            public const int Fail = 400;
        }

        /// <summary>
        /// 指标主要类型
        /// </summary>
        public class Type
        {
            public const string Query   = "Query";    // 查询
            public const string Object  = "Object";   // 物件
            public const string Check   = "Check";    // 监控
            public const string Other   = "Other";    // 其它

        }

        /// <summary>
        /// 对象常量
        /// </summary>
        public class Obj
        {            
            public const string Q_AARefZf       = "AARefZf";    // 审计记录：按文件查询
            public const string Q_AARefZt       = "AARefZt";    // 审计记录：按路径查询
            public const string Q_AARefZb       = "AARefZb";    // 审计记录：按块查询
            public const string Q_AARefZd       = "AARefZd";    // 审计记录：按时间查询
            public const string Q_AARefZs       = "AARefZs";    // 审计记录：按不同类型的数量
            public const string Q_NTGrd         = "NTGrd";      // 总网格
            public const string Q_DGGrd         = "DGGrd";      // 数据库节点网格
            public const string Q_DNGrd         = "DNGrd";      // 数据网格
            public const string Q_DDGrd         = "DDGrd";      // 数据目录网格
            public const string Q_DPGrd         = "DPGrd";      // 数据池网格

            public const string O_EV            = "EV";         // 执行ETL脚本
            public const string O_CETmp         = "CETmp";      // 清理临时表
            public const string O_CEViw         = "CEViw";      // 清理视图
            public const string O_APJsn         = "APJsn";      // Append Json数据集
            public const string O_APQry         = "APQry";      // Append QUERY执行
        }

        /// <summary>
        /// 操作常量
        /// </summary>
        public class Op
        {
            public const string Query   = "Query";  // 查询
            public const string Execute = "Execute";  // 执行
        }
    }
}
