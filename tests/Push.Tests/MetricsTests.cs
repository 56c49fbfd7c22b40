using System;
using System.Collections.Generic;
using Push.Core;
using Push.Metrics;
using Xunit;

namespace Push.Tests
{
    /// <summary>
    /// Tests in this collection share the global AppConfig, so xUnit runs them one at a time.
    /// </summary>
    [Collection("AppEnvironment")]
    public class MetricsTests
    {
        public class Service
        {
            /// <summary>
            /// ${id} is filled from the id argument, giving Grid_7 and key 7 below.
            /// </summary>
            [Duration("Query", "Grid_${id}", "Query")]
            [HighTime("Query", "Grid", "${id}", "Query")]
            public void Load(string id) { }
        }

        private static List<string> Output(IMetricsRegistry registry)
        {
            var lines = new List<string>();
            registry.GetDuration().Output("", "", "", lines);
            registry.GetHighTime().Output("", "", "", lines);
            return lines;
        }

        [Fact]
        public void RecordedDurationsAreOutputAfterSubmit()
        {
            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "test" });
            var builder = new MemoryMetricsRegistryBuilder();
            var registry = builder.Create();
            var method = typeof(Service).GetMethod("Load");
            var dur = (DurationAttribute)Attribute.GetCustomAttribute(method, typeof(DurationAttribute));
            var hit = (HighTimeAttribute)Attribute.GetCustomAttribute(method, typeof(HighTimeAttribute));

            MetricsRegistry.Duration(registry, dur, new Service(), method, new object[] { "7" }, TimeSpan.FromSeconds(0.5));
            MetricsRegistry.Duration(registry, dur, new Service(), method, new object[] { "7" }, TimeSpan.FromSeconds(3));
            MetricsRegistry.HighTime(registry, hit, new Service(), method, new object[] { "7" }, TimeSpan.FromSeconds(3));
            MetricsRegistry.Err_Duration(registry, "Query", "Grid_7", "Query", TimeSpan.FromSeconds(1), new Exception());
            // Recorded values stay invisible until Submit.
            Assert.Empty(Output(registry));

            registry.Submit();
            // A second registry from the same builder sees the submitted data.
            var lines = Output(builder.Create());

            const string ok = "{code=\"0\",type=\"Query\",obj=\"Grid_7\",op=\"Query\"";
            // There are two successful calls, of 0.5 s and 3 s: sum 3.5, count 2. Buckets are
            // cumulative: le 0.4 holds 0, le 0.8 holds 1, and le 3.2 and +Inf hold 2.
            Assert.Contains("push_duration_seconds_sum" + ok + "} 3.5", lines);
            Assert.Contains("push_duration_seconds_count" + ok + "} 2", lines);
            Assert.Contains("push_duration_seconds_bucket" + ok + ",le=\"0.4\"} 0", lines);
            Assert.Contains("push_duration_seconds_bucket" + ok + ",le=\"0.8\"} 1", lines);
            Assert.Contains("push_duration_seconds_bucket" + ok + ",le=\"3.2\"} 2", lines);
            Assert.Contains("push_duration_seconds_bucket" + ok + ",le=\"+Inf\"} 2", lines);
            // The failed call gets its own series with code 400.
            Assert.Contains("push_duration_seconds_count{code=\"400\",type=\"Query\",obj=\"Grid_7\",op=\"Query\"} 1", lines);
            // A 3 s call counts toward the 2 s threshold counter but not the 5 s one.
            Assert.Contains("push_times_ge2_count{code=\"0\",type=\"Query\",obj=\"Grid\",key=\"7\",op=\"Query\"} 1", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("push_times_ge5_count"));
            // The TYPE header appears once, though two code series share the metric.
            Assert.Single(lines, "# TYPE push_duration_seconds histogram");
            Assert.Contains("# TYPE push_times_ge2_count counter", lines);
        }
    }
}
