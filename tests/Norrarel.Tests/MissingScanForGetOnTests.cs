using System.Collections.Generic;
using CtrlMissingScanForGetOn;
using Xunit;

namespace Norrarel.Tests
{
    public class MissingScanForGetOnTests
    {
        // The belt PLC's answers: start and stop confirmed reach the screen's callback; any other
        // frame is ignored.
        [Fact]
        public void BeltAnswersReachTheScreen()
        {
            var results = new List<bool>();
            MissingScanForGetOn.ReslutForCtrlGetOn = ok => results.Add(ok);
            MissingScanForGetOn.AnalysisData("8801000016");
            MissingScanForGetOn.AnalysisData("8803000016");
            MissingScanForGetOn.AnalysisData("8801000017");
            Assert.Equal(new[] { true, false }, results);
        }
    }
}
