using Push.Core;
using Xunit;

namespace Push.Tests
{
    public interface IGreeter { string Hello(); }
    public class EnGreeter : IGreeter { public string Hello() => "hello"; }
    public class FrGreeter : IGreeter { public string Hello() => "bonjour"; }

    public class SampleConfig : BaseConfig
    {
        public string Name { get; set; }
    }

    public class IdleTask : IAppTask
    {
        public int Interval => 3600;
        public bool AutoReset => true;
        public void TimeUp() { }
        public string GetDisp() => "idle";
    }

    [Collection("AppEnvironment")]
    public class CoreTests
    {
        [Fact]
        public void AppRootResolvesByInterfaceAndSubkey()
        {
            AppRoot.Register<IGreeter, EnGreeter>();
            AppRoot.Register<IGreeter, FrGreeter>("fr");

            Assert.Equal("hello", AppRoot.Get<IGreeter>().Hello());
            Assert.Equal("bonjour", AppRoot.Get<IGreeter>("fr").Hello());
            Assert.True(AppRoot.IsRegister<IGreeter>("fr"));
        }

        [Fact]
        public void MissingServiceRaisesWarnException()
        {
            var ex = Assert.Throws<WarnException>(() => AppRoot.Get<IGreeter>("none"));
            Assert.Equal(1090002, ex.ErrCode);
        }

        [Fact]
        public void TypedConfigAndHashStoreAfterInitEnvir()
        {
            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "test" });
            AppConfig.Register(new SampleConfig { Name = "main" });
            AppConfig.Register("b", new SampleConfig { Name = "second" });

            Assert.Equal("main", AppConfig.Get<SampleConfig>().Name);
            Assert.Equal("second", AppConfig.Get<SampleConfig>("b").Name);
            Assert.Equal("test", AppConfig.Environment.ServiceName);

            var store = new HashStore("t");
            store.Set("k", 42);
            var (found, value) = store.Get<int>("k");
            Assert.True(found);
            Assert.Equal(42, value);
            Assert.False(store.Get<int>("other").Item1);
        }

        [Fact]
        public void AppTaskingStopsTheRightTaskAfterUnRegister()
        {
            IdleTask a = new IdleTask(), b = new IdleTask(), c = new IdleTask();
            AppTasking.Register(a); AppTasking.Register(b); AppTasking.Register(c);
            var handles = AppTasking.GetHandlers();
            AppTaskHandle hb = System.Array.Find(handles, h => h.Task == b), hc = System.Array.Find(handles, h => h.Task == c);

            AppTasking.UnRegister(hb);
            AppTasking.TaskStop(hc.UniqueID);
            Assert.False(hc.IsRunning);
            Assert.True(System.Array.Find(handles, h => h.Task == a).IsRunning);
        }

        [Fact]
        public void DatedTaskStartingWeeksAheadRunsFirstAtItsStart()
        {
            var date = new TaskDateInfo { StartDate = new System.DateTime(2024, 1, 20), StartTime = 800, EndDate = new System.DateTime(2024, 3, 1),
                Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true, Saturday = true, Sunday = true };
            var now = new System.DateTime(2024, 1, 1, 12, 0, 0);
            foreach (var kind in new[] { TimeKind.Day, TimeKind.Week, TimeKind.Hour })
                Assert.Equal(new System.DateTime(2024, 1, 20, 8, 0, 0), new TaskInfo { UseDate = true, Date = date, TimeKind = kind, TimeSpan = 1 }.CalcNext(now));
        }

        [Fact]
        public void DatedHourTaskStartingWeeksAheadOnAnUnchosenDayRunsOnTheNextChosenDay()
        {
            var date = new TaskDateInfo { StartDate = new System.DateTime(2024, 1, 20), StartTime = 800, EndDate = new System.DateTime(2024, 3, 1),
                Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true };
            Assert.Equal(new System.DateTime(2024, 1, 22), new TaskInfo { UseDate = true, Date = date, TimeKind = TimeKind.Hour, TimeSpan = 1 }.CalcNext(new System.DateTime(2024, 1, 1, 12, 0, 0)));
        }

        [Fact]
        public void FailedCacheUpdateKeepsTheOldVersion()
        {
            var item = new Push.Core.Caching.CustCachingItem("k", "v1", "old", System.DateTime.Now);
            Assert.Throws<System.InvalidOperationException>(() => item.Update<string>("v2", () => throw new System.InvalidOperationException(), System.DateTime.Now));
            Assert.Equal("v1", item.Version);
        }

        [Fact]
        public void FailedConfigReloadKeepsTheLoadedConfigs()
        {
            var cfgs = new VConfig<SampleConfig>(NothingVDataProvider.Default);
            cfgs.Add("a", new SampleConfig { Name = "main" });

            Assert.Throws<System.InvalidOperationException>(() => cfgs.Update(() => { cfgs.Add("b", new SampleConfig()); throw new System.InvalidOperationException(); }));
            Assert.Equal("main", cfgs.Get("a").Name);
            Assert.False(cfgs.Exists("b"));
        }
    }
}
