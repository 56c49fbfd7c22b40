using System;
using System.IO;
using JalnoNor;
using Xunit;

namespace Norrarel.Tests
{
    // NorrarelMvVolmeasure over the stand-in libVolMeasure.so: cameras and measured parcels are lines of $VOLM_FEED.
    public class VolMeasureTests
    {
        [Fact]
        public void OpensTheCameraBySerialAndReadsEachParcelsSize()
        {
            // Each run gets its own feed file, so two runs never read each other's camera or
            // parcel lines.
            string feed = Path.Combine(Path.GetTempPath(), "volm_feed_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(feed, "camera VM0001 00:11:22:33:44:55\n");
            Environment.SetEnvironmentVariable("VOLM_FEED", feed);
            var m = new NorrarelMvVolmeasure();
            try
            {
                // The unknown serial is tried on a separate instance, so the failed open leaves m
                // unopened and free for the real serial.
                Assert.Equal(unchecked((int)0x80011002), new NorrarelMvVolmeasure().CreateHandleBySerial("VM9999"));
                Assert.Equal(0, m.CreateHandleBySerial("VM0001"));
                Assert.Equal(0, m.Start());
                // The parcel line is appended only after Start. The second GetVolume, with no new
                // line, must return a different code than success.
                File.AppendAllText(feed, "parcel VM0001 420 310 255\n");
                float l = 0, w = 0, h = 0;
                Assert.Equal(0, m.GetVolume(ref l, ref w, ref h));
                Assert.Equal(new[] { 420f, 310f, 255f }, new[] { l, w, h });
                Assert.Equal(unchecked((int)0x80011004), m.GetVolume(ref l, ref w, ref h));
            }
            finally
            {
                m.Stop();
                File.Delete(feed);
            }
        }
    }
}
