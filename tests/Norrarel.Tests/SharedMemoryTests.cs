using System.Text;
using SharedMemory;
using Xunit;

namespace Norrarel.Tests
{
    // The station and the NVOCC program each hold a ShareMem; what one writes under the fixed names the other reads
    // back through the named mapping (stubs/Kernel32 under Mono: POSIX shared memory).
    [Collection("RunAlone")]
    public class SharedMemoryTests
    {
        // Each side keeps its ShareMem for the whole run, as a program does: its finalizer unmaps the last view
        // addresses it used, which a later view may have been given again.
        private static readonly ShareMem station = new ShareMem();
        private static readonly ShareMem nvocc = new ShareMem();

        [Fact]
        public void VolumeRecordWrittenIsReadBackOnceByTheOtherSide()
        {
            var record = new SharedMemoryA { ewbNo = 7700001, Weight = 1.25, Vol = 6000, Long = 30, Width = 20, Height = 10, Time = 20261213, isHaveVol = 1 };

            Assert.Equal(1, station.WriteSharedMemoryA(record));
            var read = nvocc.ReadSharedMemoryA();

            Assert.Equal(record.ToString(), read.ToString());
            Assert.Equal(1.25, read.Weight);
            Assert.Equal(1, read.isHaveVol);
            Assert.Null(nvocc.ReadSharedMemoryA());
        }

        [Fact]
        public void ResultMessageWrittenIsReadBackOnceByTheOtherSide()
        {
            var json = "{\"ewbNo\":\"YT1000000001\",\"result\":\"1\",\"reason\":\"ok\",\"Time\":\"2026-12-13 18:00:00\"}";

            Assert.Equal(0, nvocc.WriteB(Encoding.UTF8.GetBytes(json), 0));
            var read = station.ReadB();

            Assert.Equal("YT1000000001", read.ewbNo);
            Assert.Equal("1", read.result);
            Assert.Equal("ok", read.reason);
            Assert.Null(station.ReadB());
        }

        // The volume record and the JSON message share the A mapping: a record written first leaves room for a message.
        [Fact]
        public void MessageWrittenAfterAVolumeRecordIsReadBack()
        {
            var json = "{\"ewbNo\":\"YT1000000002\",\"result\":\"1\",\"reason\":\"ok\",\"Time\":\"2026-12-13 18:00:00\"}";

            Assert.Equal(1, station.WriteSharedMemoryA(new SharedMemoryA { ewbNo = 7700002 }));
            Assert.Equal(0, station.WriteA(Encoding.UTF8.GetBytes(json), 0));
            Assert.Equal("YT1000000002", nvocc.ReadA().ewbNo);
        }
    }
}
